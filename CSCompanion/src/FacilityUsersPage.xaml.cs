/*
 * Lists facility users and opens a detail page for a tapped user. On each appearance the page
 * subscribes to FacilityUserManager's result messages, sets IsRefreshing and broadcasts
 * "RequestFacilityUsers". A successful result passes the user list to the view model on the main
 * thread. A failure stops the spinner and asks for the main page. Both subscriptions are removed
 * when the page disappears.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CSCore;

namespace CSCompanion
{
	public partial class FacilityUsersPage : ContentPage
	{
		VMFacilityUsers _vmUsers;

		public FacilityUsersPage()
		{
			_vmUsers = new VMFacilityUsers(); 
			InitializeComponent();
			BindingContext = _vmUsers;
			listViewUsers.ItemTapped += OnUserSelected;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// The page subscribes before Refresh so that a reply sent right after the request is
			// still received.
			SubscribeToUsersResult();
			Refresh();
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			MessagingCenter.Unsubscribe<FacilityUserManager, List<FacilityUser>> (
				this, "SuccessfulFacilityUsersResult");
			MessagingCenter.Unsubscribe<FacilityUserManager> (
				this, "UnsuccessfulFacilityUsersResult");
		}

		void OnUserSelected(object sender, ItemTappedEventArgs e)
		{
			// Nothing is pushed when the list has no selected item.
			if (((ListView)sender).SelectedItem == null)
			{
				//Do Nothing
				return;
			}

			// `as` yields null when the tapped item is not a VMFacilityUser, and the detail page
			// then receives null.
			Navigation.PushAsync(new FacilityUserDetailPage(e.Item as VMFacilityUser)); 
		}

		void Refresh()
		{
			// IsRefreshing stays true until a result message arrives: success hands the list to
			// PrepareUsersForDisplay, and failure clears the flag.
			_vmUsers.IsRefreshing = true; 
			MessagingCenter.Send(new DefaultMessagingCenterSender(), "RequestFacilityUsers");
		}

		void SubscribeToUsersResult()
		{
			MessagingCenter.Subscribe<FacilityUserManager, List<FacilityUser>> (this,
				"SuccessfulFacilityUsersResult", (sender, users) =>
				{	
					Device.BeginInvokeOnMainThread(() => _vmUsers.PrepareUsersForDisplay(users));
				});        
			MessagingCenter.Subscribe<FacilityUserManager> (this,
				"UnsuccessfulFacilityUsersResult", (sender) =>
				{	
					Device.BeginInvokeOnMainThread(() => _vmUsers.IsRefreshing = false);
					// On failure the spinner stops on the main thread and the app is asked to
					// return to its main page.
					MessagingCenter.Send(new DefaultMessagingCenterSender(), "ShowMainPage");
				});  
		}
	}
}
