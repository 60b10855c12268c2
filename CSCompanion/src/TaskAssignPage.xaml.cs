/*
 * Assigns an organization task to one facility user chosen from a list. On appearing it sets the
 * refreshing flag, subscribes for the user list and requests it. Save checks that a user is
 * selected, marks the task for assignment to that user, sends it and pops the page once the
 * manager reports success.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CSCore;
using CSCompanion.Extensions;

namespace CSCompanion
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TaskAssignPage : ContentPage
	{
		VMFacilityUsers _vmUsers;
		OrganizationTask _task;

		public TaskAssignPage(OrganizationTask theTask)
		{
			var saveItem = new ToolbarItem("Save", "", OnSubmit, ToolbarItemOrder.Default);
			ToolbarItems.Add(saveItem);
			_task = theTask;
			_vmUsers = new VMFacilityUsers();
			InitializeComponent();
			BindingContext = _vmUsers;
			listViewUsers.ItemTapped += (object sender, ItemTappedEventArgs e) =>
			 {
				// Clearing every selection before selecting the tapped user keeps at most one user
				// selected.
				_vmUsers.ClearSelections();
				((VMFacilityUser)e.Item).Select();
			};
		}


		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			MessagingCenter.Unsubscribe<OrganizationTaskManager>(this, "SuccessfulAssignOrgTaskResult");
		}


		protected override void OnAppearing()
		{
			base.OnAppearing();
			_vmUsers.IsRefreshing = true;
			SubscribeToUsersResult();
			MessagingCenter.Send(new DefaultMessagingCenterSender(), "RequestFacilityUsers");
		}

		void OnSubmit()
		{
			if (_vmUsers.SelectedUser == null)
			{
				DisplayAlert(AlertResources.Application_Title, AlertResources.Assign_Facility_Task_No_User, AlertResources.Label_Ok);
				return;
			}

			_task.AssignedUserId = _vmUsers.SelectedUser.Id;
			_task.Action = (int)OrganizationTaskAction.Assign;
			// The result handler is in place before the request is sent; only this subscription is
			// dropped on disappearing.
			SubscribeOrganizationTaskManagerResult();
			MessagingCenter.Send(new DefaultMessagingCenterSender(), "AssignOrganizationTask", _task);
		}

		void SubscribeToUsersResult()
		{
			MessagingCenter.Subscribe<FacilityUserManager, List<FacilityUser>>(this, "SuccessfulFacilityUsersResult", (sender, users) =>
				{
					// The handler removes itself on its first call, so only the first user list
					// after each appearance is applied.
					MessagingCenter.Unsubscribe<FacilityUserManager, List<FacilityUser>>(this, "SuccessfulFacilityUsersResult");
					_vmUsers.PrepareUsersForDisplay(users);
				});
		}

		void SubscribeOrganizationTaskManagerResult()
		{
			MessagingCenter.Subscribe<OrganizationTaskManager>(this, "SuccessfulAssignOrgTaskResult", (sender) =>
				{
					Device.BeginInvokeOnMainThread(async () =>
						{
							await this.SafePopAsync(false);
						});
				});			
		}
	}
}
