/*
 * Shows one witness statement and lets the user open an editor for it. Tapping Edit subscribes
 * this page to the edit page's success message and then pushes the editor. When that message
 * arrives, the page drops the subscription and pops itself. The subscription is also removed
 * whenever the page reappears while EditIndicator is false.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CSCore;
using TeltaLor.Incidents.Models.ViewModels;
using CSCompanion.Extensions;

namespace CSCompanion
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IncidentWitnessStatementPage : ContentPage
    {
        private VMIncidentWitnessStatement _statement;

        public IncidentWitnessStatementPage(VMIncidentWitnessStatement statement)
        {
            _statement = statement;
            InitializeComponent();
            BindingContext = _statement;
        }

        public bool EditIndicator { get; set; }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // EditIndicator is false unless other code sets it, so by default, returning here
            // clears any subscription left by an edit that ended without a success message.
            if (!EditIndicator)
                UnsubsribeToEditPage();
        }

        void OnEdit(object sender, EventArgs e)
        {
            VMIncidentWitnessStatementEdit vmStatment = new VMIncidentWitnessStatementEdit(_statement.Raw, IncidentState.Edit);
            // Subscribing before the push ensures the editor's success message has a listener.
            SubscribeToEditStatementResult();
            Navigation.PushAsync(new IncidentWitnessStatementEditPage(vmStatment, "Edit Witness Statement", this));
        }

        #region MessageCenter setup/teardown
        private void SubscribeToEditStatementResult()
        {
            MessagingCenter.Subscribe<IncidentWitnessStatementEditPage>(this, "SuccessfulUpdateWitnessStatementToIncidentResult", sender => {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Unsubscribing first keeps a later success message from popping this page a
                    // second time.
                    UnsubsribeToEditPage();

                    await this.SafePopAsync(false);
                });
            });
        }

        private void UnsubsribeToEditPage()
        {
            MessagingCenter.Unsubscribe<IncidentWitnessStatementEditPage>(this, "SuccessfulUpdateWitnessStatementToIncidentResult");
        }
        #endregion
    }
}
