/*
 * Shows and edits one patient of an incident. Each time the page appears it asks, by message, for
 * all patients of the incident. When the incident manager replies, it picks the one whose resident
 * PatientId matches, loads it into a single view model and reveals the grid. A Save button is
 * added only after the view model reports a dirty change; saving sends an update message and pops
 * the page when the success reply arrives. Buttons open sub-pages for people contacted, injuries
 * and the ER location, and the ER selector returns its choice through a message.
 */
using System;
using TeltaLor.Incidents.Models.ViewModels;
using System.Collections.Generic;
using CSCore;
using Xamarin.Forms;
using System.Linq;
using CSCompanion.Extensions;

namespace CSCompanion
{
    public partial class IncidentPatientPage : ContentPage
    {
        private VMIncidentPatient _vmIncidentPatient;
        private string _backButtonTitle;
        private Guid _incidentId;
        private Guid _patientId;
        /// <summary>
        /// True from the first Save tap until the update reply or the next appearance, so extra
        /// taps send nothing.
        /// </summary>
        private bool _saving;

        public IncidentPatientPage(string backButtonTitle, Guid incidentId, Guid patientId)
        {
            _backButtonTitle = backButtonTitle;
            _incidentId = incidentId;
            _patientId = patientId;
            _saving = false;

            _vmIncidentPatient = new VMIncidentPatient();

            InitializeComponent();

            // Stays hidden until a matching patient arrives; SetRefreshing shows the spinner
            // meanwhile.
            mainGrid.IsVisible = false;

            NavigationPage.SetBackButtonTitle(this, _backButtonTitle);
        }

        protected void ViewModelDirty(object sender, EventArgs e)
        {
            // e must be an IsDirtyEventArg, or the cast throws. The Count check means repeated
            // dirty events add only one Save button.
            if (((IsDirtyEventArg)e).IsDirty)
            {
	            if (ToolbarItems.Count == 0)
	            {
		            ToolbarItem saveTbi = new ToolbarItem ("Save", "", () => {
			            OnSave();
		            });
		            ToolbarItems.Add (saveTbi);
				}
            }
        }

        /// <summary>
        /// Raises the save event.
        /// </summary>
        private void OnSave()
        {
            if (!_saving)
            {
                _saving = true;
                SubscribeToUpdateAffectedResident();
                MessagingCenter.Send<DefaultMessagingCenterSender, IncidentPatientParameterObject>(new DefaultMessagingCenterSender(), "UpdatePatientOnIncident", _vmIncidentPatient.GetUpdatePatrameterObject());
            }
        }

        private void OnPeopleContacted(object sender, EventArgs e)
        {
            Navigation.PushAsync(new IncidentPatientPeopleContactedPage(_backButtonTitle, _vmIncidentPatient.Raw));
        }

        private void OnERVisit(object sender, EventArgs args)
        {
            // Subscribing before the selector is pushed ensures its selection message reaches this
            // page.
            SubscribeToContactSelected();
            var cso = App.ContactsManager.GetTreatmentLocationSelectorOptions();
            this.Navigation.PushAsync(new ContactSelector(cso, true));
        }

        private void OnInjuries(object sender, EventArgs e)
        {
            Navigation.PushAsync(new IncidentPatientInjuriesPage(_backButtonTitle, _vmIncidentPatient.Raw));
        }

        /// <summary>
        /// Raises the disappearing event.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// Raises the appearing event.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Cleared here as well as in the update reply. The patient is re-fetched on every
            // appearance, including the return from a sub-page, so the page shows current data.
            this._saving = false;

            GetIncidentPatient();
        }

        /// <summary>
        /// Gets the incident patient.
        /// </summary>
        private void GetIncidentPatient()
        {
            SetRefreshing(true);
            SubscribeToSuccessfulRequestForIncidentPatients();
            MessagingCenter.Send<DefaultMessagingCenterSender, Guid>(new DefaultMessagingCenterSender(), "RequestPatientsForIncident", _incidentId);
        }

        /// <summary>
        /// Sets the refreshing.
        /// </summary>
        /// <param name="value">If set to <c>true</c> value.</param>
        private void SetRefreshing(bool value)
        {
            // The spinner and the grid are always shown opposite each other: true shows only the
            // spinner, false only the grid.
            this.mainGrid.IsVisible = !value;
            this.refreshIndicator.IsRunning = value;
            this.refreshIndicator.IsVisible = value;
        }

        /// <summary>
        /// Subscribes to successful request for incident patients.
        /// </summary>
        private void SubscribeToSuccessfulRequestForIncidentPatients()
        {
            MessagingCenter.Subscribe<IncidentManager, List<IncidentPatientDetail>>(this, "SuccessfulRequestPatientsForIncident", (sender, incidentPatients) => 
                {
                    // Removed at once, so one request gets exactly one handled reply.
                    MessagingCenter.Unsubscribe<IncidentManager, List<IncidentPatientDetail>>(this, "SuccessfulRequestPatientsForIncident");

                    Device.BeginInvokeOnMainThread(() => 
                    {
                        // Example: if the reply holds three patients and none has
                        // ResidentInfo.PatientId equal to _patientId, raw is null. The page then
                        // stays on the spinner.
                        var raw = incidentPatients.Where(d => d.ResidentInfo.PatientId == _patientId).FirstOrDefault();

                        if (raw != null)
                        {
                            // The handler is detached while Raw is replaced, so a dirty event
                            // raised by loading fresh data can't add a Save button. It is then
                            // reattached, and the -= also keeps later reloads from attaching it
                            // twice.
                            _vmIncidentPatient.DirtyHappened -= ViewModelDirty;
                            _vmIncidentPatient.Raw = raw;
                            this.SetRefreshing (false);

                            // Bound only once; later reloads swap Raw inside the same view model.
                            if (this.BindingContext == null)
                            {
                                this.BindingContext = _vmIncidentPatient;
                            }
                            _vmIncidentPatient.DirtyHappened += ViewModelDirty;
                        }
                    });
                });
        }

        private void SubscribeToContactSelected()
        {
            MessagingCenter.Subscribe<ContactSelector, List<VMSelectorContact>> (this, "ContactSelectorSelectedContacts", 
                (sender, selectedContacts) => 
					// jump on to the main UI thread
					Device.BeginInvokeOnMainThread (() =>
					{
						MessagingCenter.Unsubscribe<ContactSelector, List<VMSelectorContact>> (this, "ContactSelectorSelectedContacts");

						// Only the first selected contact is used. A null or empty list leaves the
						// ER location as it was.
						if (selectedContacts != null && selectedContacts.Count > 0)
						{
							VMSelectorContact t = selectedContacts.First ();
							_vmIncidentPatient.ApplyERLocation (t);
						}
					}));
	    }

	    private void SubscribeToUpdateAffectedResident()
	    {
		    MessagingCenter.Subscribe<IncidentManager, IncidentPatient> (this, "SuccessfulUpdatePatientOnIncidentResult", (sender, incidentPatient) => 
			    {
				    // Jump back on the the UI thread
				    Device.BeginInvokeOnMainThread (async () => 
					    {
						    MessagingCenter.Unsubscribe<IncidentManager, IncidentPatient> (this, "SuccessfulUpdatePatientOnIncidentResult");
						    this._saving = false;
						    await this.SafePopAsync (false); 
					    });
			    });
	    }
    }
}
