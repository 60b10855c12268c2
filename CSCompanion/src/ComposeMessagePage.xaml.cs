using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CSCore;
using TeltaLor.Contacts.Models.Domain;
using CSCompanion.Extensions;

namespace CSCompanion
{
    /// <summary>
    /// Compose Message Page
    /// 
    /// Page to allow a message to be composed and sent
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComposeMessagePage : ContentPage
    {
        //Members
        private VMComposeMessage _vmComposeMessage;
        /// <summary>
        /// Blocks a second Send tap. It resets in OnAppearing and when the message is invalid, so a
        /// corrected message can be sent.
        /// </summary>
        bool submitted;

        /// <summary>
        /// Constructor
        /// 
        /// Starts up the page with an empty or selected message
        /// </summary>
        public ComposeMessagePage(CSCore.Message theMessage)
        {
            //Attach our save toolbar item
            ToolbarItem saveTBI = new ToolbarItem("Send", "", OnSubmit);
            this.ToolbarItems.Add(saveTBI);

            _vmComposeMessage = new VMComposeMessage(theMessage);
            InitializeComponent();

            BindingContext = _vmComposeMessage;
        }


        //Lifecycle Methods

        protected override void OnAppearing()
        {
            // base.OnAppearing is not called here.
            submitted = false;
            MessagingCenter.Send(new DefaultMessagingCenterSender(),
                PubSubTopic.RequestMessageRecipient);
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Only the send-result subscription is removed here. The recipient subscription
            // removes itself when its message arrives.
            MessagingCenter.Unsubscribe<MessageManager>(this,
                PubSubTopic.SuccessfulUpdateMessageResult);
        }


        //Event Methods

        /// <summary>
        /// On To Button Clicked
        /// 
        /// Called when the To button is tapped → goes to a selection page for the recipients
        /// </summary>
        private void ToButtonClicked(Object sender, EventArgs args)
        {
            // Subscribing before the push makes sure the recipient page's reply is received.
            SubscribeToMessageRecipientList();

            Navigation.PushAsync(new RecipientPage());
        }

        /// <summary>
        /// On Submit
        /// 
        /// Called when the post button is tapped. If message is valid then sends it off for
        /// sending and posting
        /// </summary>
        private void OnSubmit()
        {
            //Make sure one click
            if (!submitted)
            {
                submitted = true;

                // The result subscription is made even when validation fails, before any message
                // is sent.
                SubscribeToMessageResult();

                if (_vmComposeMessage.MessageOkToSend())
                {
                    MessagingCenter.Send(new DefaultMessagingCenterSender(),
                        PubSubTopic.UpdateMessage,
                        _vmComposeMessage.TheMessage
                        );
                }
                else
                {
                    // The user can correct the message and send it again.
                    submitted = false;
                    DisplayAlert(AlertResources.Message_Header,
                        AlertResources.Message_Parameters_Invalid,
                        AlertResources.Label_Ok);
                }
            }
        }


        //Subscribe methods

        private void SubscribeToMessageRecipientList()
        {
            MessagingCenter.Subscribe<RecipientPage, List<VMMessageRecipient>>(this,
                "MessageRecipientList",
                (theSender, recipients) =>
                {
                    //Null list means nothing was changed. Non-null means apply
                    if (recipients != null)
                    {
                        _vmComposeMessage.ApplySelectedRecipients(recipients);
                    }

                    // The subscription is removed after one reply, so every tap on To subscribes
                    // afresh without duplicate handlers.
                    MessagingCenter.Unsubscribe<RecipientPage, List<VMMessageRecipient>>(this,
                        "MessageRecipientList");
                });
        }

        /// <summary>
        /// Subscribe to Update Message Result
        /// 
        /// Subscribes to the success of an update message update
        /// </summary>
        private void SubscribeToMessageResult()
        {
            MessagingCenter.Subscribe<MessageManager>(this,
                PubSubTopic.SuccessfulUpdateMessageResult,
                (sender) =>
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // The success message is broadcast before the page pops, so listeners hear
                        // it while the page still exists.
                        MessagingCenter.Send(this, PubSubTopic.SuccessfulUpdateMessageResult);
                        await NavigationExtension.SafePopAsync(this, false);
                    });
                });
        }

    }
}
