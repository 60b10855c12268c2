/*
 * Shows one incident and links to its edit, affected-residents, attachments and witness-statements
 * pages. Each appearance subscribes to four result messages, then requests the incident types, the
 * "Incident" document reference type, the facility users and the incident detail by id. The
 * results are applied to the shared view model. DocRefType set here is what the attachments page
 * later receives.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using TeltaLor.Incidents.Common;
using TeltaLor.Incidents.Models.ViewModels;
using CSCore;

namespace CSCompanion
{
	public partial class IncidentPage : ContentPage
	{
		VMIncident _vmIncident;

		public IncidentPage(VMIncident vmIncident)
		{
			_vmIncident = vmIncident;
            InitializeComponent();
			BindingContext = _vmIncident;
        }

		void OnEdit(object sender, System.EventArgs args)
		{ 
			// The button is disabled so a second tap cannot push a second editor; OnAppearing
			// re-enables it.
			editButton.IsEnabled = false; 
        	// Building the editor with IncidentState.Edit makes IncidentEditPage send
        	// "UpdateIncident" rather than "CreateIncident".
        	var incidentEdit = new VMIncidentEdit(_vmIncident.TheIncident, IncidentState.Edit);
            incidentEdit.ReportedByName = _vmIncident.ReportedByName;
			Navigation.PushAsync(new IncidentEditPage(incidentEdit));
		}

        void OnAffectedResidents (object sender, EventArgs e)
		{
			// Id.Value throws InvalidOperationException if the incident has no id; the same holds
			// for the two handlers below.
			Navigation.PushAsync(new IncidentPatientsPage(_vmIncident.PageTitle, _vmIncident.TheIncident.Id.Value));
		} 

    	void OnAttachements (object sender, EventArgs e)
		{
			// DocRefType holds whatever the last "SuccessfulRequestDocReferenceTypeResults"
			// message set.
			Navigation.PushAsync(new IncidentAttachmentsPage(_vmIncident.PageTitle,
				                                 _vmIncident.TheIncident.Id.Value,
                                                 _vmIncident.DocRefType));
		} 

        void OnWitnessStatements (object sender, EventArgs e)
		{
			Navigation.PushAsync(new IncidentWitnessStatementsPage(_vmIncident.PageTitle, 
                                                                   _vmIncident.TheIncident.Id.Value));
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			MessagingCenter.Unsubscribe<IncidentManager, IncidentDetail> (
				this, "SuccessfulIncidentResult");
			MessagingCenter.Unsubscribe<IncidentManager, List<IncidentType>> (
				this, "SuccessfulRequestIncidentTypes");
			MessagingCenter.Unsubscribe<DocumentManager, TeltaLor.Documents.Models.ViewModels.DocumentReferenceType> (
				this, "SuccessfulRequestDocReferenceTypeResults");
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			editButton.IsEnabled = true;
			// All subscriptions are made before any request is sent, so no reply arrives unheard.
			SubscribeToIncidentManagerResult();    
			SubscribeToFacilityUserManagerResult();
			SubscribeToSuccessfulDocRefTypes();
			SubscribeToIncidentTypes();
			MessagingCenter.Send(new DefaultMessagingCenterSender(), 
								 "RequestIncidentTypes");
			MessagingCenter.Send(new DefaultMessagingCenterSender(), 
			                     "RequestDocReferenceType",
			                      "Incident");
			MessagingCenter.Send(new DefaultMessagingCenterSender(), 
			                     "RequestFacilityUsers");
			MessagingCenter.Send(new DefaultMessagingCenterSender(), 
			                     "RequestIncident",
			                     _vmIncident.TheIncident.Id.Value);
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

		void SubscribeToIncidentManagerResult()
		{
			MessagingCenter.Subscribe<IncidentManager, IncidentDetail> (this, 
				"SuccessfulIncidentResult", (sender, incidentDetail) => 
				{
					Device.BeginInvokeOnMainThread(() =>
					{
						// Runs on the main thread because it changes bound properties.
						_vmIncident.ApplyIncidentDetailToViewModel(incidentDetail); 
					});
				});  
		}

		void SubscribeToFacilityUserManagerResult()
		{
			MessagingCenter.Subscribe<FacilityUserManager, List<FacilityUser>>(
				this, "SuccessfulFacilityUsersResult", (sender, users) =>
				{
					// The handler removes itself after the first list, so later user-list
					// broadcasts are not applied here. OnDisappearing does not remove this
					// subscription, so a user list that arrives after the page is hidden is still
					// applied.
					MessagingCenter.Unsubscribe<FacilityUserManager, List<FacilityUser>>(
						this, "SuccessfulFacilityUsersResult");
					_vmIncident.ApplyReprtedByUser(users);
				});
		}

		void SubscribeToSuccessfulDocRefTypes()
		{
			MessagingCenter.Subscribe<DocumentManager, TeltaLor.Documents.Models.ViewModels.DocumentReferenceType>(
				this, "SuccessfulRequestDocReferenceTypeResults",
				(sender, docRefType) =>
				{
					_vmIncident.DocRefType = docRefType;
				});
		}

	}
}
