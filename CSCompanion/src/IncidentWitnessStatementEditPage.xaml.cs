/*
 * Edits or creates a single witness statement and sends the view model's Raw record over
 * MessagingCenter. Save validates the view model, sets a guard flag, subscribes for the matching
 * success reply, then sends an add or update message chosen by the view model's State. Each reply
 * handler unsubscribes itself and pops the page. The update path also sets the parent page's
 * EditIndicator and re-publishes the success with this page as sender.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TeltaLor.Incidents.Models;
using TeltaLor.Incidents.Models.ViewModels;
using TeltaLor.Incidents.Models.Domain;
using TeltaLor.ChartNotes.Models.Domain;
using TeltaLor.Documents.Models.ViewModels;
using TeltaLor.Contacts.Models.Domain;
using Plugin.Media;
using Plugin.Media.Abstractions;
using CSCompanion.Extensions;
using CSCore;

namespace CSCompanion
{
    public partial class IncidentWitnessStatementEditPage : ContentPage
    {
        VMIncidentWitnessStatementEdit _statement;
        /// <summary>
        /// Guard against repeat saves: it is set when a message is sent and cleared each time the
        /// page appears.
        /// </summary>
        bool _saving;
        /// <summary>
        /// Optional listing page that is told about successful updates through EditIndicator.
        /// </summary>
        IncidentWitnessStatementPage _parentPage;

        public IncidentWitnessStatementEditPage(VMIncidentWitnessStatementEdit vmStatement, string pageTitle, IncidentWitnessStatementPage parentPage = null)
        {
            Title = pageTitle;

            _saving = false;
            _parentPage = parentPage;

            ToolbarItem save_tbi = new ToolbarItem(
              "Save",
              "",
              OnSave);

            ToolbarItems.Add(save_tbi);

            _statement = vmStatement;

            InitializeComponent();

            BindingContext = _statement;
        }

        private void OnSave()
        {
            if (!_saving)
            {
                // An invalid model shows an alert and sends nothing, leaving _saving clear for
                // another attempt.
                if(_statement.ModelIsValid())
                {
                    if (_statement.State == IncidentState.New)
                    {
                        _saving = true;

                        // Subscribing before sending means a reply delivered during Send cannot be
                        // missed.
                        SubscribeToWitnessStatementForCreate();
                        MessagingCenter.Send(new DefaultMessagingCenterSender(), "AddWitnessStatementToIncident", _statement.Raw);
                    }
                    else
                    {
                        _saving = true;

                        // Same order as for a new statement: subscribe first, then send the update
                        // message.
                        SubscribeToWitnessStatementForUpdate();
                        MessagingCenter.Send(new DefaultMessagingCenterSender(), "UpdateWitnessStatementToIncident", _statement.Raw);
                    }
                }
                else
                {
                    DisplayAlert(AlertResources.Application_Title, AlertResources.Invalid_Incident_Witness_Model, AlertResources.Label_Ok);
                }
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Resets the guard so Save works again whenever the page is shown.
            _saving = false;
        }

        private void SubscribeToWitnessStatementForUpdate()
        {
            MessagingCenter.Subscribe<IncidentManager, IncidentWitness>(this, "SuccessfulUpdateWitnessStatementToIncidentResult", (sender, statement) =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Unsubscribing first makes this a one-shot handler for each save.
                    MessagingCenter.Unsubscribe<IncidentManager, IncidentWitness>(this, "SuccessfulUpdateWitnessStatementToIncidentResult");

                    if(_parentPage != null)
                    {
                        // Tells the listing page that an edit happened.
                        _parentPage.EditIndicator = true;
                    }

                    await this.SafePopAsync(false);

                    // Sent after the pop completes, under the same message name but with this page
                    // as sender.
                    MessagingCenter.Send(this, "SuccessfulUpdateWitnessStatementToIncidentResult");
                });
            });
        }

        private void SubscribeToWitnessStatementForCreate()
        {
            MessagingCenter.Subscribe<IncidentManager, IncidentWitness>(this, "SuccessfulAddWitnessStatementToIncidentResult", (sender, statement) =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    MessagingCenter.Unsubscribe<IncidentManager, IncidentWitness>(this, "SuccessfulAddWitnessStatementToIncidentResult");

                    // A successful create only pops, and the parent page is not flagged.
                    await this.SafePopAsync(false);
                });
            });
        }
    }
}
