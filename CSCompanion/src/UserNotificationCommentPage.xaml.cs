/*
 * Collects a comment on a user notification and acknowledges it on Save. OnSubmit subscribes for
 * UserNotificationManager's success message, then sends AcknowledgeUserNotification with the
 * notification. On success the page pops itself and relays SuccessfulUserNotificationCommentResult
 * with itself as sender.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CSCore;
using CSCompanion.Extensions;

namespace CSCompanion
{
    public partial class UserNotificationCommentPage : ContentPage
    {
        private VMUserNotificationComment _vmComment;

        public UserNotificationCommentPage(UserNotification userNotification)
        {
            ToolbarItem saveCommentBarButton = new ToolbarItem("Save", "", OnSubmit);
            ToolbarItems.Add(saveCommentBarButton);

            _vmComment = new VMUserNotificationComment(userNotification);
            InitializeComponent();
            BindingContext=_vmComment;
        }

        private void OnSubmit()
        {
            // No checks run on the comment before it is sent.
            SubscribeToUserNotificationAcknowledge();
            MessagingCenter.Send(new DefaultMessagingCenterSender(), "AcknowledgeUserNotification", _vmComment.TheNotification);
        }

        private void SubscribeToUserNotificationAcknowledge()
        {
            MessagingCenter.Subscribe<UserNotificationManager>(this, "SuccessfulAcknowledgeUserNotificationResult", (sender) =>
            {
                // The handler removes its own subscription on the first success, so one Save
                // handles one reply.
                MessagingCenter.Unsubscribe<UserNotificationManager>(this, "SuccessfulAcknowledgeUserNotificationResult");
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await this.SafePopAsync(false);
                    MessagingCenter.Send<UserNotificationCommentPage>(this, "SuccessfulUserNotificationCommentResult");
                });
            });
        }
    }
}
