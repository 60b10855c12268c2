/*
 * Shows one user notification, which can be acknowledged directly by a broadcast or with a comment
 * through a pushed UserNotificationCommentPage. Each path subscribes to its success result first
 * and unsubscribes as soon as it fires, so a result is handled once.
 */
using System;

using Xamarin.Forms;
using CSCompanion.Extensions;

namespace CSCompanion
{
    public partial class DetailUserNotificationPage : ContentPage
    {
        VMUserNotificationDetail _vmNotificationDetail;
        bool _launchedByList = true; 

        /// <summary>
        /// The parameter launchByList sets _launchedByList; the master-detail page passes false
        /// when the notification is its root detail.
        /// </summary>
        public DetailUserNotificationPage(VMUserNotificationDetail theNotification, bool launchByList = true)
        {
            _launchedByList = launchByList;

            _vmNotificationDetail = theNotification;

            InitializeComponent();
            BindingContext = _vmNotificationDetail;
        }

        void OnAcknowledge(object sender, EventArgs e)
        {
            SubscribeToUserNotificationAcknowledge();
            MessagingCenter.Send(new CSCore.DefaultMessagingCenterSender(), "AcknowledgeUserNotification", _vmNotificationDetail.TheNotification);
        }

        void OnAcknowledgeWithComment(object sender, EventArgs e)
        {
            SubscribeToUserNotificationAcknowledgeWithComment();
            Navigation.PushAsync(new UserNotificationCommentPage(_vmNotificationDetail.TheNotification));
        }

        /// <summary>
        /// The plain acknowledgement pops the page whatever _launchedByList holds; only the comment
        /// path checks it.
        /// </summary>
        public void SubscribeToUserNotificationAcknowledge()
        {
            MessagingCenter.Subscribe<CSCore.UserNotificationManager>(this, "SuccessfulAcknowledgeUserNotificationResult", (sender) =>
            {
                MessagingCenter.Unsubscribe<CSCore.UserNotificationManager>(this, "SuccessfulAcknowledgeUserNotificationResult");

                Device.BeginInvokeOnMainThread(async () =>
                {
                    await this.SafePopAsync(false);
                });
            });
        }

        void SubscribeToUserNotificationAcknowledgeWithComment()
        {
            // Listens only to the comment page as sender, under its own message name.
            MessagingCenter.Subscribe<UserNotificationCommentPage>(this, "SuccessfulUserNotificationCommentResult", (sender) =>
            {
                MessagingCenter.Unsubscribe<UserNotificationCommentPage>(this, "SuccessfulUserNotificationCommentResult");
                if (_launchedByList)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await this.SafePopAsync(false);
                    });
                }
            });

        }

    }
}
