/*
 * Shows one message and lets the user mark it read, reply, reply to all or forward it. Each action
 * first subscribes to its success result, then either broadcasts the request or pushes a compose
 * page. When a result arrives and the page came from a list, HandleCommonExit drops all three
 * subscriptions and pops the page. A page opened in single-page mode stays, and the master-detail
 * page reacts instead.
 */
using System;

using Xamarin.Forms;
using CSCompanion.Extensions;

namespace CSCompanion
{
    public partial class DetailMessagePage : ContentPage
    {
        VMBaseMessage _vmMessage;
        /// <summary>
        /// False when this page is the root detail opened for a remote message, which must not pop
        /// itself.
        /// </summary>
        bool _launchedByList = true;

        public DetailMessagePage(VMBaseMessage theMessage, bool launchedByList = true)
        {
            _launchedByList = launchedByList;

            _vmMessage = theMessage;

            InitializeComponent();
            BindingContext = _vmMessage;
        }

        protected void OnMarkAsRead(object sender, EventArgs e)
        {
            SubscribeToMarkAsReadResult();
            MessagingCenter.Send(new CSCore.DefaultMessagingCenterSender(), "MarkMessageAsRead", _vmMessage.TheMessage);
        }

        protected void OnReply(object sender, EventArgs e)
        {
            SubscribeToMessageResult();
            // The three compose actions differ only in the Action value written onto the message
            // before it goes to ComposeMessagePage.
            _vmMessage.TheMessage.Action = (int)CSCore.MessageAction.Reply;
            Navigation.PushAsync(new ComposeMessagePage(_vmMessage.TheMessage));
        }

        protected void OnReplyAll(object sender, EventArgs e)
        {
            SubscribeToMessageResult();
            _vmMessage.TheMessage.Action = (int)CSCore.MessageAction.ReplyAll;
            Navigation.PushAsync(new ComposeMessagePage(_vmMessage.TheMessage));
        }

        protected void OnForward(object sender, EventArgs e)
        {
            SubscribeToMessageResult();
            _vmMessage.TheMessage.Action = (int)CSCore.MessageAction.Forward;
            Navigation.PushAsync(new ComposeMessagePage(_vmMessage.TheMessage));
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// Listens for one message name from two sender types, the message manager and the compose
        /// page, so either one finishing the update closes this page.
        /// </summary>
        void SubscribeToMessageResult()
        {
            MessagingCenter.Subscribe<CSCore.MessageManager>(this, "SuccessfulUpdateMessageResult", (sender) =>
            {
                HandleCommonExit();
            });

            MessagingCenter.Subscribe<ComposeMessagePage>(this, "SuccessfulUpdateMessageResult", (sender) =>
            {
                HandleCommonExit();
            });
        }

        void SubscribeToMarkAsReadResult()
        {
            MessagingCenter.Subscribe<CSCore.MessageManager>(this, "SuccessfulMarkAsReadResult", (sender) =>
            {
                HandleCommonExit();
            });
        }

        void HandleCommonExit()
        {
            if (_launchedByList)
            { 
                MessagingCenter.Unsubscribe<ComposeMessagePage>(this, "SuccessfulUpdateMessageResult");
                MessagingCenter.Unsubscribe<CSCore.MessageManager>(this, "SuccessfulMarkAsReadResult");
                MessagingCenter.Unsubscribe<CSCore.MessageManager>(this, "SuccessfulUpdateMessageResult");

                Device.BeginInvokeOnMainThread(async () =>
                {
                    await this.SafePopAsync(false);
                });
            }
        }

    }
}
