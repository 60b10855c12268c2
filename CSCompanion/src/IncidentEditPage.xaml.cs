/*
 * Creates or edits an incident. The Save toolbar item checks _saving and ModelIsValid, subscribes
 * for the matching IncidentManager result, then sends "CreateIncident" for IncidentState.New or
 * "UpdateIncident" otherwise. A create result clears _saving and loads the new incident into the
 * view model while the page stays open. An update result pops the page and sends "ShowIncident"
 * with the incident id. Incident types are requested on each appearance, and the reported-by
 * selection page returns its choice through a one-shot subscription.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CSCore;
using TeltaLor.Incidents.Common;
using CSCompanion.Extensions;

namespace CSCompanion
{
	public partial class IncidentEditPage : ContentPage
	{

		VMIncidentEdit _vmIncident;
		/// <summary>
		/// True while a create or update is outstanding. It is cleared by the create result and on
		/// every appearance.
		/// </summary>
		bool _saving;

        public IncidentEditPage(VMIncidentEdit incident)
        {
			_saving = false;
			_vmIncident = incident;
			var saveButton = new ToolbarItem("Save", "", OnSave);
			ToolbarItems.Add(saveButton);
            InitializeComponent();
            BindingContext = _vmIncident;
        }

		void OnSave()
		{
			// Taps made while a save is outstanding are ignored, so the request is not sent twice.
			if (!_saving)
			{
				if (_vmIncident.ModelIsValid())
				{
					// The view model's state decides which message is sent and which result
					// handler is registered.
					if (_vmIncident.State == IncidentState.New)
					{
						_saving = true;
						SubscribeToIncidentManagerResultsForCreate();
						MessagingCenter.Send(new DefaultMessagingCenterSender(),
								 "CreateIncident",
								 _vmIncident.TheIncident);
					}
					else
					{
						_saving = true;
						SubscribeToIncidentManagerResultsForUpdate();
						MessagingCenter.Send(new DefaultMessagingCenterSender(),
						                     "UpdateIncident",
						                     _vmIncident.TheIncident);
					}
				}
				else
				{
					this.DisplayAlert(AlertResources.Application_Title, AlertResources.Invalid_Incident_Model, AlertResources.Label_Ok);            
				}
			}
		}

		void OnSelectReportedBy(object sender, EventArgs e) 
		{
        	// The page subscribes before pushing the selection page, so the choice made there
        	// reaches this page.
        	SubscribeToReportedBySelection();
			Navigation.PushAsync(new IncidentReportedBySelectionPage());
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			MessagingCenter.Unsubscribe<IncidentManager, List<IncidentType>> (
				this, "SuccessfulRequestIncidentTypes");
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Returning to this page, for example from the reported-by selection, allows Save
			// again.
			_saving = false;
			SubscribeToIncidentTypes();
			MessagingCenter.Send(new DefaultMessagingCenterSender(), 
								 "RequestIncidentTypes");
		}

		void SubscribeToIncidentTypes()
		{
			MessagingCenter.Subscribe<IncidentManager, List<IncidentType>> (this, 
				"SuccessfulRequestIncidentTypes", (sender, incidentTypes) =>
				{
					Device.BeginInvokeOnMainThread(() =>
						{
							_vmIncident.ApplyIncidentTypes(incidentTypes);
						});
				});

		}


        private void SubscribeToReportedBySelection()
        {
			// A selection page left without a choice leaves its subscription; it goes first.
			MessagingCenter.Unsubscribe<IncidentReportedBySelectionPage, VMFacilityUser>(
				this, "IncidentReportedBySelected");
			MessagingCenter.Subscribe<IncidentReportedBySelectionPage, VMFacilityUser>(
				this, "IncidentReportedBySelected", (sender, user) =>
				{
					// The handler removes itself, so each subscription applies exactly one
					// selection.
					MessagingCenter.Unsubscribe<IncidentReportedBySelectionPage, VMFacilityUser>(
						this, "IncidentReportedBySelected");
					Device.BeginInvokeOnMainThread(() =>
					{
						_vmIncident.ApplyReportedByUser(user);
					});
				});
        }

		private void SubscribeToIncidentManagerResultsForUpdate()
		{
			MessagingCenter.Subscribe<IncidentManager, TeltaLor.Incidents.Models.ViewModels.Incident> (
				this, "SuccessfulUpdateIncidentResult", (sender, incident) =>
				{
					Device.BeginInvokeOnMainThread(async () =>
					{
						// The handler unsubscribes before popping, so a later update result cannot
						// pop again.
						MessagingCenter.Unsubscribe<IncidentManager, TeltaLor.Incidents.Models.ViewModels.Incident>(
							this, "SuccessfulUpdateIncidentResult");
						await this.SafePopAsync(false);
						// The message is sent after the pop, with this page as sender. Id.Value
						// throws InvalidOperationException if the incident has no id.
						MessagingCenter.Send(this, "ShowIncident", _vmIncident.TheIncident.Id.Value);
							
					});
				});  
		}

		void SubscribeToIncidentManagerResultsForCreate()
		{
			MessagingCenter.Subscribe<IncidentManager, TeltaLor.Incidents.Models.ViewModels.Incident> (this, 
				"SuccessfulCreateIncidentResult", (sender, incident) =>
				{
					Device.BeginInvokeOnMainThread(() =>
						{
							// After a create the page stays open and Save is allowed again;
							// ApplyNewIncident receives the incident the manager returned.
							_saving = false;
						    MessagingCenter.Unsubscribe<IncidentManager, TeltaLor.Incidents.Models.ViewModels.Incident>(
							    this, "SuccessfulCreateIncidentResult");
							_vmIncident.ApplyNewIncident(incident);
						});
				});  
		}
    }
}
