/*
 * Shows one incident patient and opens the edit page for it, passing itself as parent.
 * EditIndicator links the two pages: after a successful update the edit page sets it and pops, so
 * OnAppearing keeps the subscription. The edit page's follow-up message then makes this page
 * unsubscribe and pop itself too. Returning without a save leaves EditIndicator false and drops
 * the subscription.
 */
using System;
using Xamarin.Forms;
using CSCompanion.Extensions;
using TeltaLor.Incidents.Models.ViewModels;

namespace CSCompanion
{
	public partial class IncidentPatientPageX : ContentPage
	{

		public bool EditIndicator {
			get;
			set;
		}

		private VMIncidentPatientX _patient;
		private CSCore.ResidentDetail _residentDetail;
		private IncidentPatient _incidentPatient;

		public IncidentPatientPageX (CSCore.ResidentDetail residentDetail, IncidentPatient incidentPatient)
		{
			_incidentPatient = incidentPatient;
			_residentDetail = residentDetail;
			_patient = new VMIncidentPatientX (_residentDetail, incidentPatient);
			InitializeComponent ();
			BindingContext = _patient;
		}

		/// <summary>
		/// Raises the edit event.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		private void OnEdit(object sender, EventArgs e)
		{
			// Subscribed before the push, so the edit page's follow-up message is received.
			SubscribeToEditIncidentResult ();
			Navigation.PushAsync (new IncidentPatientEditPageX (_residentDetail, _incidentPatient, this));
		}


		protected override void OnAppearing()
		{
			base.OnAppearing();
			if (!EditIndicator)
			{
				UnsubsribeToEditPage ();
			}
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();

		}

		private void SubscribeToEditIncidentResult()
		{
			MessagingCenter.Subscribe<IncidentPatientEditPageX> (this, "SuccessfulUpdatePatientOnIncidentResult", 
				(sender) => Device.BeginInvokeOnMainThread(async () => 
					{
						this.UnsubsribeToEditPage();
						await this.SafePopAsync(false);
					}));
			
		}

		private void UnsubsribeToEditPage()
		{
			MessagingCenter.Unsubscribe<IncidentPatientEditPageX> (this, "SuccessfulUpdatePatientOnIncidentResult");
		}
	}
}
