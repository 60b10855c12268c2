/*
 * Shows the facility's users so that one can be picked as the incident reporter. Each appearing
 * subscribes for the users reply and sends RequestFacilityUsers, and the handler unsubscribes on
 * its first reply. A tap publishes IncidentReportedBySelected with the tapped user, then pops the
 * page.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TeltaLor.Incidents.Models.ViewModels;
using CSCompanion.Extensions;
using CSCore;

namespace CSCompanion
{
    public partial class IncidentReportedBySelectionPage : ContentPage
    {
        VMFacilityUsers _vmUsers;

        public IncidentReportedBySelectionPage ()
		{
            _vmUsers = new VMFacilityUsers();

			InitializeComponent ();

            BindingContext = _vmUsers;

            listViewUsers.ItemTapped += async (sender, e) =>
            {
                VMFacilityUser user = (VMFacilityUser)e.Item;

                // Published with this page as sender, so subscribers must listen for
                // IncidentReportedBySelectionPage.
                MessagingCenter.Send(this, "IncidentReportedBySelected", user);

                await this.SafePopAsync(false);
            };
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Shows the refresh state while the users request is pending.
            _vmUsers.IsRefreshing = true;
            SubscribeToUsersResult();

            MessagingCenter.Send(new DefaultMessagingCenterSender(), "RequestFacilityUsers");
        }

        private void SubscribeToUsersResult()
        {
            MessagingCenter.Subscribe<FacilityUserManager, List<FacilityUser>>(this, "SuccessfulFacilityUsersResult", (sender, users) =>
            {
                // Unsubscribes on the first reply, so the next appearing can subscribe again
                // without a duplicate handler.
                MessagingCenter.Unsubscribe<FacilityUserManager, List<FacilityUser>>(this, "SuccessfulFacilityUsersResult");

                _vmUsers.PrepareUsersForDisplay(users);
            });
        }
    }
}
