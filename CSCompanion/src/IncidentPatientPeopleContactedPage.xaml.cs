/*
 * Lists the people contacted for one incident patient. The list is reloaded by message each time
 * the page appears and after each confirmed delete. A tapped row opens that contact's page and the
 * add button opens an edit page for a new contact; both get the same patient detail, whose
 * PeopleContacted is replaced by each fresh reply. Each request subscribes to its one-shot reply
 * before sending.
 */
using System;

using Xamarin.Forms;
using TeltaLor.Incidents.Models.ViewModels;
using System.Collections.Generic;
using CSCore;

namespace CSCompanion
{
	public partial class IncidentPatientPeopleContactedPage : ContentPage
	{
		private IncidentPatientDetail _incidentPatientDetail;
		private VMIncidentPatientPeopleContacted _peopleContacted;
		private string _backButtonTitle;

		public IncidentPatientPeopleContactedPage (string backButtonTitle, IncidentPatientDetail ipd)
		{
			_backButtonTitle = backButtonTitle;
			_incidentPatientDetail = ipd;
			_peopleContacted = new VMIncidentPatientPeopleContacted ();
			_peopleContacted.ResidentsName = _incidentPatientDetail.ResidentInfo.FullName;

			InitializeComponent ();
			BindingContext = _peopleContacted;
			NavigationPage.SetBackButtonTitle (this, _backButtonTitle);

			this.listViewPeopleContacted.ItemTapped += (object sender, ItemTappedEventArgs e) => 
			{
				// The tapped item must be a VMIncidentPatientPersonContacted; its Raw contact is
				// passed on.
				VMIncidentPatientPersonContacted ppd = (VMIncidentPatientPersonContacted)e.Item;
				Navigation.PushAsync(new IncidentPatientPersonContactedPage(_backButtonTitle, _incidentPatientDetail, ppd.Raw));
			}; 
		}

		/// <summary>
		/// Ons the add button clicked.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event Arguments.</param>
		private void OnAddButtonClicked(object sender, EventArgs e)
		{
			// Disabled so a second tap can't push another edit page; OnAppearing re-enables it on
			// return.
			this.addButton.IsEnabled = false;
			// Starts from an empty contact in the New state.
			VMIncidentPatientPersonContactedEdit vmpce = new VMIncidentPatientPersonContactedEdit (new IncidentPatientContact (), IncidentState.New);
			Navigation.PushAsync (new IncidentPatientPersonContactedEditPage (_backButtonTitle, _incidentPatientDetail, vmpce, null));
		}

		/// <summary>
		/// Ons the delete.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="args">Event Arguments.</param>
		private async void OnDelete(object sender, EventArgs args)
		{
			MenuItem mi = (MenuItem)sender;
			// Each row's menu item carries the contact's Guid as CommandParameter. The Guid is
			// looked up in the view model to get the name shown in the prompt.
			Guid id = (Guid)mi.CommandParameter;
			IncidentPatientContact ipc = _peopleContacted.GetPersonContactedDetail (id);

			string alertMessage = @"Are you sure you want to remove " + ipc.DisplayName + @" ";
			var answer = await DisplayAlert (AlertResources.Application_Title, alertMessage, "Yes", "No");
			// Nothing is sent on No. On Yes the result subscription is made first, and its handler
			// reloads the list.
			if (answer) 
			{
				SubscribeToSuccessfulDeletePersonContacted ();
				MessagingCenter.Send<DefaultMessagingCenterSender, Guid> (new DefaultMessagingCenterSender(), "UpdatePersonContactedToIncident", id);
			}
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
			// Re-enabled and reloaded here, so returning from the add or contact page shows the
			// current list.
			this.addButton.IsEnabled = true;
			RefreshPeopleContacted ();
		}

		/// <summary>
		/// Subscribes to the successful delete of a person contacted
		/// </summary>
		private void SubscribeToSuccessfulDeletePersonContacted()
		{
			MessagingCenter.Subscribe<IncidentManager> (this, "SuccessfulDeletePersonContactedToIncidentResult", sender => 
				{
					Device.BeginInvokeOnMainThread (() => 
						{
							MessagingCenter.Unsubscribe<IncidentManager> (this, "SuccessfulDeletePersonContactedToIncidentResult");
							RefreshPeopleContacted ();
						});
				});
		}

		/// <summary>
		/// Refreshs the People Contacted
		/// </summary>
		private void RefreshPeopleContacted()
		{
			this._peopleContacted.IsRefreshing = true;
			var ipcrpo = new IncidentPatientContactRequestParameterObject ();
			ipcrpo.IncidentId = this._incidentPatientDetail.Patient.IncidentId;
			// Id.Value throws InvalidOperationException if the patient has no Id, so this page
			// needs a patient already saved on the incident.
			ipcrpo.IncidentPatientId = this._incidentPatientDetail.Patient.Id.Value;

			SubscribeToPeopleContacted ();
			MessagingCenter.Send<DefaultMessagingCenterSender, IncidentPatientContactRequestParameterObject> (new DefaultMessagingCenterSender(), "RequestIncidentPatientContacts", ipcrpo);
		}

		/// <summary>
		/// Subscribes to get the updated people contacted
		/// </summary>
		private void SubscribeToPeopleContacted()
		{
			MessagingCenter.Subscribe<IncidentManager, List<IncidentPatientContact>> (this, "SuccessfulRequestIncidentPatientContactsResult", (sender, peopleContacted) => 
				{
					Device.BeginInvokeOnMainThread(() => 
						{
							MessagingCenter.Unsubscribe<IncidentManager, List<IncidentPatientContact>> (this, "SuccessfulRequestIncidentPatientContactsResult");

							// Apply it to the viewModel
							this._peopleContacted.ApplyPeopleContactedToViewModel (peopleContacted);
							// Also stored on the shared detail, so pages opened later with it see
							// the latest contacts.
							this._incidentPatientDetail.PeopleContacted = peopleContacted;
						});
				});
		}
	}
}
