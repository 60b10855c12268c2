/*
 * Lists residents for one incident, split into affected residents and the rest, and lets the user
 * add or remove affected residents. On appearing it subscribes to the residents and incident
 * replies, then sends GetResidents. The residents reply fills the view model and then sends
 * RequestIncident, and the incident reply applies the incident's patients. Adding a resident sends
 * AddPatientToIncident; its reply records the new patient id and asks for the incident again, so
 * the incident reply can open that patient's page. Removing sends RemovePatientFromIncident and
 * then reloads the residents the same way.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TeltaLor.Incidents.Models.ViewModels;
using CSCore;

namespace CSCompanion
{
    public partial class IncidentPatientsPage : ContentPage
    {
        Guid _incidentId;
        VMIncidentPatients _patients;
        /// <summary>
        /// Patient id from a successful add that waits for the next incident reply to navigate to
        /// it; it is cleared after that navigation and on every appearing.
        /// </summary>
        Guid? _newlyAddedPatientId;
        IncidentDetail _incidentDetail;
        string _backButtonTitle;

        public IncidentPatientsPage(string backButtonTitle, Guid incidentId)
        {
            _backButtonTitle = backButtonTitle;

            _incidentId = incidentId;
            _incidentDetail = null;

            _patients = new VMIncidentPatients();
            
            InitializeComponent();

            BindingContext = _patients;

            NavigationPage.SetBackButtonTitle(this, _backButtonTitle);

            // Tapping an affected resident opens the incident patient page, keyed by the
            // resident's patient GUID.
            listViewAffectedResidents.ItemTapped += (sender, e) =>
            {
                VMResidentDetail rd = (VMResidentDetail)e.Item;
                var detail = _patients.GetPatientDetail(rd.Raw.PatientGuid);

                Navigation.PushAsync(new IncidentPatientPage(_backButtonTitle, _incidentId, rd.Raw.PatientGuid));
            };

            listViewUnaffectedResidents.ItemTapped += (sender, e) =>
            {
                // Unaffected residents are added only when UserCanAdd is set; otherwise the tap
                // does nothing.
                if (_patients.UserCanAdd)
                {
                    VMResidentDetail rd = (VMResidentDetail)e.Item;
                    // Defaults sent with the add request: no injuries, no treatment, no parties
                    // contacted and no emergency room visit.
                    IncidentPatient incidentPatient = new IncidentPatient
                    {
                        PatientId = rd.Raw.PatientGuid,
                        IncidentId = _incidentId,
                        VisitedEmergencyRoom = false,
                        NoInjuries = true,
                        NoTreatment = true,
                        NoPartiesContacted = true
                    };

                    SubscribeToAddAffectedResident();
                    MessagingCenter.Send(new DefaultMessagingCenterSender(), "AddPatientToIncident", incidentPatient);
                }
            };
        }

        public async void OnDelete(object sender, EventArgs e)
        {
            // The menu item's CommandParameter must be the patient GUID as a string, because
            // Guid.Parse throws for anything else.
            Guid patientId = System.Guid.Parse((string)((MenuItem)sender).CommandParameter);
            var detail = _patients.GetPatientDetail(patientId);
            string alertString = $"Are you sure you want to remove {detail.ResidentInfo.FullName} as an affected resident";

            if (await DisplayAlert(AlertResources.Application_Title, alertString, "Yes", "No"))
            {
                SubscribeToRemoveAffectedResident();
                // The removal message carries the incident patient record id, not the resident's
                // patient GUID that was used to find it.
                MessagingCenter.Send(new DefaultMessagingCenterSender(), "RemovePatientFromIncident", detail.Patient.Id.Value);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Only the two list subscriptions are dropped here, because the add and remove
            // handlers unsubscribe themselves on their first reply.
            MessagingCenter.Unsubscribe<IncidentManager, IncidentDetail>(this, "SuccessfulIncidentResult");
            MessagingCenter.Unsubscribe<ResidentManager, List<ResidentSummary>>(this, "SuccessfulResidentsResult");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Clears any pending navigation target so that an earlier add does not open a page
            // when the user returns.
            _newlyAddedPatientId = null;

            _patients.IsRefreshing = true;
            SubscribeToResidentsResult();
            SubscribeToSuccfullIncidentResult();

            MessagingCenter.Send(new DefaultMessagingCenterSender(), "GetResidents");
        }

        private void SubscribeToSuccfullIncidentResult()
        {
            MessagingCenter.Subscribe<IncidentManager, IncidentDetail>(this, "SuccessfulIncidentResult", (sender, incidentDetail) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    _incidentDetail = incidentDetail;
                    _patients.ApplyIncidentPatientDetailToViewModelList(_incidentDetail.Patients);

                    // Example: after an add, the incident reply that was asked for again arrives
                    // with _newlyAddedPatientId set, so that patient's page is pushed once and the
                    // id is cleared.
                    if (_newlyAddedPatientId.HasValue)
                    {
                        Navigation.PushAsync(new IncidentPatientPage(_backButtonTitle, _incidentId, _newlyAddedPatientId.Value));
                        _newlyAddedPatientId = null;
                    }
                });
            });
        }

        private void SubscribeToResidentsResult()
        {
            MessagingCenter.Subscribe<ResidentManager, List<ResidentSummary>>(this, "SuccessfulResidentsResult", (sender, residents) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    _patients.ApplyResidentSummaryToViewModelList(residents);
                });

                // Sent after the list update is queued, so the residents are applied before the
                // incident's patients in the reply that follows.
                MessagingCenter.Send(new DefaultMessagingCenterSender(), "RequestIncident", _incidentId);
            });
        }

        private void SubscribeToAddAffectedResident()
        {
            MessagingCenter.Subscribe<IncidentManager, IncidentPatient>(this, "SuccessfulAddPatientToIncidentResult", (sender, incidentPatient) =>
            {
                MessagingCenter.Unsubscribe<IncidentManager, IncidentPatient>(this, "SuccessfulAddPatientToIncidentResult");

                // Stores the id and asks for the incident again; the incident handler does the UI
                // work on the main thread.
                _newlyAddedPatientId = incidentPatient.PatientId;
                MessagingCenter.Send(new DefaultMessagingCenterSender(), "RequestIncident", _incidentId);
            });
        }

        private void SubscribeToRemoveAffectedResident()
        {
            MessagingCenter.Subscribe<IncidentManager, IncidentPatient>(this, "SuccessfulRemovePatientFromIncidentResult", (sender, incidentPatient) =>
            {
                MessagingCenter.Unsubscribe<IncidentManager, IncidentPatient>(this, "SuccessfulRemovePatientFromIncidentResult");

                Device.BeginInvokeOnMainThread(() =>
                {
                    _patients.IsRefreshing = true;
                    // Subscribes again before sending GetResidents, so the full
                    // residents-then-incident reload runs after the removal.
                    SubscribeToResidentsResult();
                    MessagingCenter.Send(new DefaultMessagingCenterSender(), "GetResidents");
                });
            });
        }
    }
}
