/*
 * Edits one incident patient and saves it by message, not by a direct call. Save sends the patient
 * as an update when it already has an Id, or as an add when it doesn't. It then waits for the
 * incident manager's success reply before popping the page. After a successful update it also sets
 * the parent page's EditIndicator and, once popped, sends a message that lets the parent pop
 * itself.
 */
using System;

using Xamarin.Forms;
using TeltaLor.Incidents.Models.ViewModels;
using CSCompanion.Extensions;

namespace CSCompanion
{
	public partial class IncidentPatientEditPageX : ContentPage
	{
		private VMIncidentPatientEdit _patient;
		/// <summary>
		/// Blocks repeated Save taps. It is set on the first save and cleared only when the page
		/// appears again.
		/// </summary>
		private bool _saving;
		private IncidentPatientPageX _parentPage;

		public IncidentPatientEditPageX (CSCore.ResidentDetail residentDetail, IncidentPatient incidentPatient, IncidentPatientPageX parentPage = null)
		{
			_saving = false;
			// May be null, in which case a successful update pops only this page and flags no
			// parent.
			_parentPage = parentPage;
			ToolbarItem saveTbi = new ToolbarItem ("Save", "", () => {
				OnSave();
			});
			ToolbarItems.Add (saveTbi);

			_patient = new VMIncidentPatientEdit (residentDetail, incidentPatient);
			InitializeComponent ();

			BindingContext = _patient;
		}

		/// <summary>
		/// Raises the save event.
		/// </summary>
		private void OnSave()
		{
			if (!_saving)
			{
				_saving = true;
				// A patient with an Id already exists on the incident and is updated; one without
				// an Id is new and is added. In both branches the reply subscription is made
				// before the send, so a reply published during the send is not missed.
				if (this._patient.Raw.Id.HasValue)
				{
					SubscribeToUpdateAffectedResident ();
					MessagingCenter.Send<CSCore.DefaultMessagingCenterSender, IncidentPatient> (new CSCore.DefaultMessagingCenterSender(), "UpdatePatientOnIncident", _patient.Raw);
				}

				else
				{
					SubscribeToAddAffectedResident ();
					MessagingCenter.Send<CSCore.DefaultMessagingCenterSender, IncidentPatient> (new CSCore.DefaultMessagingCenterSender(), "AddPatientToIncident", _patient.Raw);
				}
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing ();
			_saving = false;
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing ();
		}

		private void SubscribeToAddAffectedResident()
		{
			MessagingCenter.Subscribe<CSCore.IncidentManager, IncidentPatient> (this, "SuccessfulAddPatientToIncidentResult", (sender, incidentPatient) => 
				{
					// Jump back on the the UI thread
					Device.BeginInvokeOnMainThread (async () => 
					{
						// Unsubscribing inside the handler makes it run once per save.
						MessagingCenter.Unsubscribe<CSCore.IncidentManager, IncidentPatient> (this, "SuccessfulAddPatientToIncidentResult");
						await this.SafePopAsync (false); 
					});
				});
		}

		private void SubscribeToUpdateAffectedResident()
		{
			MessagingCenter.Subscribe<CSCore.IncidentManager, IncidentPatient> (this, "SuccessfulUpdatePatientOnIncidentResult", (sender, incidentPatient) => 
				{
					// Jump back on the the UI thread - still submitting and main page needs to be updates too
					Device.BeginInvokeOnMainThread (async () => 
					{
						MessagingCenter.Unsubscribe<CSCore.IncidentManager, IncidentPatient> (this, "SuccessfulUpdatePatientOnIncidentResult");
						if (_parentPage != null) _parentPage.EditIndicator = true;
						await this.SafePopAsync (false); 
						// Sent after the pop, so the parent is visible again with EditIndicator
						// set and still holds the subscription that lets it pop itself.
						MessagingCenter.Send<IncidentPatientEditPageX> (this, "SuccessfulUpdatePatientOnIncidentResult");
					});
				});
		}
	}
}
