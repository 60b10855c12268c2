/*
 * Shows user notifications one page at a time, built on PagingContentBase, with paging controls
 * driven by the view model. The constructor wires together the view model, the XAML paging panel
 * and the base class's page and pageset handlers, then sets the base's RequestTopic. Each
 * appearing re-subscribes to SuccessfulUserNotificationResult and sends
 * RequestInitialPageUserNotifications. Each answer's CSPagedModel goes to the view model, which
 * rebuilds the paging panel when a current page is present.
 */
using Xamarin.Forms;
using System;
using Xamarin.Forms.Xaml;
using CSCore;
using TeltaLor.Client.Enumerations;

namespace CSCompanion
{
	public partial class UserNotificationsPage : PagingContentBase<UserNotification>
	{
		private VMUserNotifications _vmUserNotifications;

		public UserNotificationsPage ()
		{
            _vmUserNotifications = new VMUserNotifications();
			NavigationPage.SetBackButtonTitle (this, "");
			InitializeComponent ();
            BindingContext=_vmUserNotifications;
            // This must follow InitializeComponent, because pagingPanel is a XAML-named element
            // assigned there.
            SetupPaging();

			listViewUserNotifications.ItemTapped += (sender, e) => {
				var detailUserNotificationPage = new DetailUserNotificationPage((VMUserNotificationDetail)e.Item, true);
				Navigation.PushAsync(detailUserNotificationPage);
			};

            listViewUserNotifications.RefreshCommand = new Command(() => { Refresh(); });
		}

        protected void SetupPaging()
        {
            this.PageViewModel = _vmUserNotifications;
            _vmUserNotifications.PagePanel = this.pagingPanel;
            // The view model receives the base class's OnPage, OnNextPageset and OnPrevPageset
            // methods as the handlers it calls back into.
            _vmUserNotifications.OnPageEventHandler = new EventHandler(this.OnPage);
            _vmUserNotifications.OnNextPagesetEventHandler = new EventHandler(this.OnNextPageset);
            _vmUserNotifications.OnPrevPagesetEventHandler = new EventHandler(this.OnPrevPageset);
            RequestTopic = "RequestSpecificPagedUserNotification";
        }

        protected override void OnDisappearing() 
		{
			base.OnDisappearing ();
			MessagingCenter.Unsubscribe<UserNotificationManager, CSPagedModel<UserNotification>> (this, "SuccessfulUserNotificationResult");
		} 

		protected override void OnAppearing()
		{
			base.OnAppearing ();
            this.SubscribeToUserNotificationResult();
			Refresh ();
		}

		protected void OnAdd(object sender, EventArgs e) {
		}

        private void Refresh()
        {
            _vmUserNotifications.IsRefreshing = true;
            // Both pull-to-refresh and each appearing start again from the Initial relationship,
            // not from the page in view.
            MessagingCenter.Send(new PageModelSender(TeltaLor.Client.Enumerations.Pagination.PagingRelationship.Initial), "RequestInitialPageUserNotifications");
        }

        private void SubscribeToUserNotificationResult()
		{
            MessagingCenter.Unsubscribe<UserNotificationManager, CSPagedModel<UserNotification>>(this, "SuccessfulUserNotificationResult");
			MessagingCenter.Subscribe<UserNotificationManager, CSPagedModel<UserNotification>> (this, "SuccessfulUserNotificationResult", (sender, pageModel) => {
                _vmUserNotifications.PrepareUserNotifications(pageModel);
                // A null model, or one with no CurentPage, still goes to PrepareUserNotifications,
                // but the panel is rebuilt only when both exist.
                if (pageModel != null && pageModel.CurentPage != null) 
				{
                    _vmUserNotifications.SetupPagelPanel();
                }
			});
		}
	}
}
