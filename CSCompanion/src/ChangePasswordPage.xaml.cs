using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CSCore;

namespace CSCompanion
{
    /// <summary>
    /// Change Password Page
    /// 
    /// Allows a user to change a password by providing current password and new password twice
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePasswordPage : ContentPage
    {
        //Members
        private VMPasswordChange _vmPasswordChange;

        public ChangePasswordPage()
        {
            // The view model is created before InitializeComponent so it exists before the binding
            // context is assigned; the XAML bindings then read it once BindingContext is set.
            _vmPasswordChange = new VMPasswordChange();
            InitializeComponent();
            BindingContext = _vmPasswordChange;
        }


        /// <summary>
        /// On Close
        /// 
        /// When they press a close button this method is called. It initiates the process of
        /// return to the login page. 
        /// </summary>
        private void OnClose(Object sender, EventArgs args)
        {
            MessagingCenter.Send(new DefaultMessagingCenterSender(),
                PubSubTopic.ResetToLoginAfterError);
            MessagingCenter.Send(this,
                PubSubTopic.ResetToLoginAfterError);
        }


        /// <summary>
        /// On Change
        /// 
        /// When the change button is pressed, this method is called. It builds a PasswordChange
        /// object and provides it to the messageing center for submission to the operations
        /// layer.
        /// </summary>
        private void OnChange(Object sender, EventArgs args)
        {
            // IsSubmitting blocks a second tap from sending another request while one is
            // outstanding; both result handlers clear it.
            if (!_vmPasswordChange.IsSubmitting)
            {
                //Check for valid model
                if (_vmPasswordChange.ModelValid())
                {
                    // The flag is set before the message is sent, so a quick second tap is ignored
                    // even if a result arrives first.
                    _vmPasswordChange.IsSubmitting = true;
                    // Clears any failure text left by an earlier attempt before the new one is
                    // sent.
                    messageLabel.Text = "";

                    //Build and send the message
                    PasswordChange passwordChange = new PasswordChange()
                    {
                        CurrentPassword = _vmPasswordChange.CurrentPassword,
                        NewPassword = _vmPasswordChange.NewPassword,
                        NewPasswordConfirmation = _vmPasswordChange.ConfirmPassword
                    };

                    MessagingCenter.Send(new DefaultMessagingCenterSender(),
                        PubSubTopic.ChangePassword,
                        passwordChange);
                }
                else
                {
                    DisplayAlert(AlertResources.Application_Title,
                        AlertResources.Invalid_Change_Password,
                        AlertResources.Label_Ok);
                }
            }
        }


        /// <summary>
        /// On Disappearing
        /// 
        /// Called when the view is removed from presentation. Stops listening for the messages
        /// which activate this view
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // The subscriptions are made again on every appearance, so they must be removed here
            // or a later appearance would register the handlers twice.
            MessagingCenter.Unsubscribe<SecurityManager, string>(this,
                PubSubTopic.SuccessfulChangePasswordResult);
            MessagingCenter.Unsubscribe<SecurityManager, string>(this,
                PubSubTopic.UnsuccessfulChangePasswordResult);
        }


        /// <summary>
        /// On Appearing
        /// 
        /// Called when the view is displayed. Listens for the response to the message told us to
        /// send
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            SubscribeToChangePasswordResult();
        }


        /// <summary>
        /// Subscribe to Change Password Result
        /// 
        /// Listens for two different possible responses from the operations layer. Either success
        /// or failure
        /// </summary>
        private void SubscribeToChangePasswordResult()
        {
            //Successfully changed password
            MessagingCenter.Subscribe<SecurityManager, string>(this,
                PubSubTopic.SuccessfulChangePasswordResult,
                (sender, result) =>
                {
                    // This is cleared off the main thread, before the UI dispatch, so the page
                    // accepts input again as soon as the result arrives.
                    _vmPasswordChange.IsSubmitting = false;

                    //This is on another thread, but we need to push a new view on the UX thread
                    //Just load up the login page and replace it to pull any access state changes
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // The sender is the page itself, so only subscribers that listen for
                        // ChangePasswordPage receive this message.
                        MessagingCenter.Send(this,
                            "LoginSucsessful");
                    });
                });

            //Unsuccessfully
            MessagingCenter.Subscribe<SecurityManager, string>(this,
                PubSubTopic.UnsuccessfulChangePasswordResult,
                (sender, result) =>
                {
                    // A failed change re-enables the button so the user can correct the fields and
                    // try again.
                    _vmPasswordChange.IsSubmitting = false;

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // The result string from the security manager is shown as it is; label
                        // updates must run on the main thread.
                        messageLabel.Text = result;
                    });
                });
        }
    }
}
