/*
 * Edits or creates one person-contacted record for an incident patient, and sends every request
 * and reply through MessagingCenter. On appearing it asks for the valid contact result types when
 * the view model has none, and only the reply sets the binding context. Tapping the contact opens
 * a contact selector, and the first chosen contact is copied into the view model. Save builds an
 * IncidentPatientContactApiModel from the view model and the patient detail, subscribes for the
 * matching success reply, then sends an add or update message. That reply unsubscribes itself and
 * pops the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    public partial class IncidentPatientPersonContactedEditPage : ContentPage
    {
        /// <summary>
        /// Set when a save message has been sent and cleared in OnAppearing; while it is set,
        /// further Save taps do nothing, so a double tap cannot send the add or update twice.
        /// </summary>
        bool _saving;
        IncidentPatientDetail _incidentPatientDetail;
        /// <summary>
        /// View model read by OnSave and changed by contact selection; it starts as the
        /// constructor's view model and is reassigned to _viewModel when valid results arrive.
        /// </summary>
        VMIncidentPatientPersonContactedEdit _vmPersonContacted;
        /// <summary>
        /// The same view model as _vmPersonContacted; it becomes the binding context once the
        /// valid results have arrived.
        /// </summary>
        VMIncidentPatientPersonContactedEdit _viewModel;

        private string _backButtonTitle;
        /// <summary>
        /// Contact picked in the selector, null until a selection arrives; on update a null value
        /// keeps the contact already stored on the record.
        /// </summary>
        VMSelectorContact _selectedContact;
        /// <summary>
        /// Listing page that is flagged through EditIndicator after a successful update.
        /// </summary>
        IncidentPatientPersonContactedPage _parentPage;

        public IncidentPatientPersonContactedEditPage(string backButtonTitle, IncidentPatientDetail ipd, VMIncidentPatientPersonContactedEdit viewModel, IncidentPatientPersonContactedPage parentPage = null)
        {
            _saving = false;
            _parentPage = parentPage;

            _viewModel = viewModel;
            _vmPersonContacted = viewModel;

            // The title depends only on whether a parent page was given, while OnSave chooses add
            // or update from the view model's State.
            Title = _parentPage != null ? "Edit Person Contacted" : "New Person Contacted";

            _backButtonTitle = backButtonTitle;

            _incidentPatientDetail = ipd;

            // The toolbar item calls OnSave directly; the empty string is its icon.
            ToolbarItem save_tbi = new ToolbarItem(
              "Save",
              "",
              OnSave);

            ToolbarItems.Add(save_tbi);

            InitializeComponent();
        }

        private void OnSave()
        {
            if (!_saving)
            {
                // An invalid model shows an alert and leaves _saving clear, so the user can
                // correct the entry and save again.
                if (_vmPersonContacted.ModelIsValid())
                {
                    IncidentPatientContactApiModel apiModel;

                    // New records are sent as a bare API model, while existing ones travel with
                    // their record id in a parameter object.
                    if (_vmPersonContacted.State == IncidentState.New)
                    {
                        _saving = true;

                        apiModel = new IncidentPatientContactApiModel
                        {
                            IncidentId = _incidentPatientDetail.Patient.IncidentId,
                            IncidentPatientId = _incidentPatientDetail.Patient.Id.Value,
                            Result = _vmPersonContacted.Result,
                            Notes = _vmPersonContacted.Notes,
                            OccurredDateTime = _vmPersonContacted.Raw.OccurredDateTime,
                            ContactId = _selectedContact.Raw.Id.Value
                        };

                        // Subscribing before sending means a success reply published during Send
                        // cannot arrive before the handler exists.
                        SubscribeToPersonContactedForCreate();
                        MessagingCenter.Send(new DefaultMessagingCenterSender(), "AddPersonContactedToIncident", apiModel);
                    }
                    else
                    {
                        _saving = true;

                        // Example: saving an existing record without choosing a contact sends
                        // Raw.ContactId, and choosing one in the selector sends that contact's
                        // Raw.Id instead.
                        System.Guid contactId = (_selectedContact == null ? _vmPersonContacted.Raw.ContactId : _selectedContact.Raw.Id.Value);

                        apiModel = new IncidentPatientContactApiModel
                        {
                            ContactId = contactId,
                            IncidentPatientId = _incidentPatientDetail.Patient.Id.Value,
                            Result = _vmPersonContacted.Result,
                            Notes = _vmPersonContacted.Notes,
                            OccurredDateTime = _vmPersonContacted.Raw.OccurredDateTime,
                            IncidentId = _incidentPatientDetail.Patient.IncidentId
                        };

                        // Carries the existing record id alongside the API model, which holds no
                        // id of its own for the contact entry.
                        var paramObj = new IncidentPatientContactParameterObject()
                        {
                            IncidentPatientContactId = _vmPersonContacted.Raw.Id,
                            ApiModel = apiModel
                        };

                        SubscribeToPersonContactedForUpdate();
                        MessagingCenter.Send(new DefaultMessagingCenterSender(), "UpdatePersonContactedToIncident", paramObj);
                    }
                }
                else
                {
                    DisplayAlert(AlertResources.Application_Title, AlertResources.Invalid_Incident_Person_Contacted_Model, AlertResources.Label_Ok);
                }
            }
        }

        void OnContactClicked(object sender, EventArgs args)
        {
            // Subscribes before pushing the selector so the selection message is caught when the
            // selector sends it.
            SubscribeToContactSelected();

            Navigation.PushAsync(new ContactSelector(_incidentPatientDetail.Patient.PatientId, true, "Patient"));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Resets the save guard each time the page shows, for example after returning from the
            // contact selector.
            _saving = false;

            // The request is skipped when the view model already carries result types.
            if(_viewModel.Results == null || _viewModel.Results.Count == 0)
            {
                SubscribeToValidContactResultTypes();

                MessagingCenter.Send(new DefaultMessagingCenterSender(), "RequestIncidentContactValidResults");
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Drops the results subscription, so a reply that arrives while the page is hidden is
            // not applied.
            MessagingCenter.Unsubscribe<IncidentManager, List<string>>(this, "SuccessfulRequestIncidentContactValidResults");
        }

        private void SubscribeToValidContactResultTypes()
        {
            MessagingCenter.Subscribe<IncidentManager, List<string>>(this, "SuccessfulRequestIncidentContactValidResults", (sender, resultTypes) =>
            {
                // Runs on the main thread because it changes bound properties and the binding
                // context.
                Device.BeginInvokeOnMainThread(() =>
                {
                    _viewModel.Results = resultTypes;
                    _viewModel.ResidentsName = _incidentPatientDetail.ResidentInfo.FullName;
                    // The binding context is set only here, after Results and ResidentsName are
                    // filled, so the view binds to a complete view model.
                    _vmPersonContacted = _viewModel;
                    BindingContext = _vmPersonContacted;
                });
            });
        }

        private void SubscribeToContactSelected()
        {
            MessagingCenter.Subscribe<ContactSelector, List<VMSelectorContact>>(this, "ContactSelectorSelectedContacts", (sender, selectedContacts) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Unsubscribes on the first message, so the handler fires once per selector
                    // visit and OnContactClicked subscribes again next time.
                    MessagingCenter.Unsubscribe<ContactSelector, List<VMSelectorContact>>(this, "ContactSelectorSelectedContacts");

                    // A null or empty list keeps the previous contact, and when several are chosen
                    // only the first is used.
                    if (selectedContacts != null && selectedContacts.Count > 0)
                    {
                        _selectedContact = selectedContacts.First();
                        _vmPersonContacted.ContactType = _selectedContact.Type;
                        _vmPersonContacted.DisplayName = _selectedContact.DisplayName;
                    }
                });
            });
        }

        private void SubscribeToPersonContactedForUpdate()
        {
            MessagingCenter.Subscribe<IncidentManager, IncidentPatientContact>(this, "SuccessfulUpdatePersonContactedToIncidentResult", (sender, personContacted) =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // One-shot handler: each update save subscribes anew.
                    MessagingCenter.Unsubscribe<IncidentManager, IncidentPatientContact>(this, "SuccessfulUpdatePersonContactedToIncidentResult");

                    if(_parentPage != null)
                    {
                        _parentPage.EditIndicator = true;
                    }

                    // Pops this page without animation before announcing the update.
                    await this.SafePopAsync(false);

                    // Re-publishes the success under the same name, with this page as sender,
                    // after the pop completes.
                    MessagingCenter.Send(this, "SuccessfulUpdatePersonContactedToIncidentResult");
                });
            });
        }

        private void SubscribeToPersonContactedForCreate()
        {
            MessagingCenter.Subscribe<IncidentManager, IncidentPatientContact>(this, "SuccessfulAddPersonContactedToIncidentResult", (sender, personContacted) =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    MessagingCenter.Unsubscribe<IncidentManager, IncidentPatientContact>(this, "SuccessfulAddPersonContactedToIncidentResult");

                    // The create path only pops; it neither sets EditIndicator nor re-publishes.
                    await this.SafePopAsync(false);
                });
            });
        }
    }
}
