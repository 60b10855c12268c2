/*
 * Lists the witness statements of one incident. Each time the page appears, it subscribes to
 * IncidentManager's incident result and broadcasts a request carrying the incident id. The
 * returned witnesses are applied to the list view model on the main thread. The subscription is
 * removed on disappearing, so results reach the list only while it is visible. Tapping a row opens
 * that statement, and Add opens a blank statement editor.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TeltaLor.Incidents.Models.ViewModels;
using CSCore;

namespace CSCompanion
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IncidentWitnessStatementsPage : ContentPage
    {
        private VMIncidentWitnessStatements _statements;
        private Guid _incidentId;
        private string _backButtonTitle;

        public IncidentWitnessStatementsPage(string backButtonTitle, Guid incidentId)
        {
            _backButtonTitle = backButtonTitle;
            _incidentId = incidentId;
            _statements = new VMIncidentWitnessStatements();
            InitializeComponent();
            BindingContext = _statements;
            NavigationPage.SetBackButtonTitle(this, _backButtonTitle);

            listViewStatements.ItemTapped += (sender, e) =>
            {
                // The cast requires every list item to be a VMIncidentWitnessStatement; any other
                // item type throws.
                VMIncidentWitnessStatement witnessStatement = (VMIncidentWitnessStatement)e.Item;
                Navigation.PushAsync(new IncidentWitnessStatementPage(witnessStatement));
            };
        }

        void OnAdd(object sender, EventArgs args)
        {
            // Disabled before the check so a double tap cannot push two editors; only OnAppearing
            // turns it back on, so it stays off when UserCanAdd is false.
            addButton.IsEnabled = false;

            if (_statements.UserCanAdd)
            {
                // The new witness carries only the incident id, and null is passed where the
                // single-statement page passes itself.
                var vmStatment = new VMIncidentWitnessStatementEdit(new IncidentWitness { IncidentId = _incidentId }, IncidentState.New);
                Navigation.PushAsync(new IncidentWitnessStatementEditPage(vmStatment, "New Witness Statement", null));
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Matches the subscription made in OnAppearing, so each visible period has exactly one
            // handler.
            MessagingCenter.Unsubscribe<IncidentManager, IncidentDetail>(this, "SuccessfulIncidentResult");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            addButton.IsEnabled = true;
            _statements.IsRefreshing = true;

            // Subscribing before sending the request means a quick reply is not missed.
            SubscribeToSuccfullIncidentResult();
            MessagingCenter.Send(new DefaultMessagingCenterSender(), "RequestIncident", _incidentId);
        }

        #region MessageCenter setup
        private void SubscribeToSuccfullIncidentResult()
        {
            MessagingCenter.Subscribe<IncidentManager, IncidentDetail>(this, "SuccessfulIncidentResult", (sender, incidentDetail) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    _statements.ApplyWitnessSatementsToViewModelList(incidentDetail.Witnesses);
                });
            });
        }
        #endregion
    }
}
