/*
 * Lets the user type a new password for one facility user and asks for it to be reset through
 * messaging. The Save toolbar item checks that a password was entered, builds a PasswordReset from
 * the view model's user id and password, and broadcasts "ResetUserPassword". While the page is
 * visible, FacilityUserManager's success message pops the page. The handlers are registered in
 * OnAppearing and removed in OnDisappearing, so results that arrive while the page is hidden are
 * ignored.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CSCore;
using CSCompanion.Extensions;

namespace CSCompanion
{
	public partial class FacilityUserPasswordResetPage : ContentPage
	{

		VMPasswordReset _vmPasswordReset;
		public FacilityUserPasswordResetPage(VMFacilityUser user)
		{
			// The toolbar item is added before InitializeComponent, and OnReset is the only path
			// that sends a reset.
			var saveButton = new ToolbarItem("Save", "", OnReset);
			ToolbarItems.Add(saveButton);
			_vmPasswordReset = new VMPasswordReset(user);
			InitializeComponent ();
			BindingContext = _vmPasswordReset;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			MessagingCenter.Subscribe<FacilityUserManager, string> (this,
				"SuccessfulPasswordReset", (sender, status) => 
				{
					// Navigation has to run on the UI thread, so the pop is marshalled there from
					// whatever thread sent the message.
					Device.BeginInvokeOnMainThread(async () => {
						await this.SafePopAsync(false);
					});
				});

			MessagingCenter.Subscribe<FacilityUserManager> (this,
				"UnsuccessfulPasswordReset", (sender) => 
				{
				});
		}
		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			MessagingCenter.Unsubscribe<FacilityUserManager, string> (this,
				"SuccessfulPasswordReset");
			MessagingCenter.Unsubscribe<FacilityUserManager> (this,
				"UnsuccessfulPasswordReset");
		}

		void OnReset()
		{
			// A null or empty password shows an alert and sends nothing.
			if (!string.IsNullOrEmpty(_vmPasswordReset.NewPassword))
			{
				// Guid.Parse throws FormatException when UserId is not a valid GUID string.
				var passwordReset = new PasswordReset
				{
					ContactId = System.Guid.Parse(_vmPasswordReset.UserId), 
					NewPassword = _vmPasswordReset.NewPassword 
				};
				MessagingCenter.Send(new DefaultMessagingCenterSender(),
					"ResetUserPassword",
					passwordReset);
			}
			else
			{
				this.DisplayAlert(AlertResources.Application_Title, AlertResources.No_New_password, AlertResources.Label_Ok);            
			}
		}

	}
}
