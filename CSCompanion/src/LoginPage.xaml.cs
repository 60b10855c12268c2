/*
 * Drives the login screen through a VMLogin. Tapping Login marks the model busy and broadcasts
 * "Login". SecurityManager answers with success, which clears busy and is forwarded as this page's
 * own message, or with failure, which resets the fields and shows an alert. The App can also
 * request a reset. A double tap on the logo opens the server entitlement page modally, and
 * OnInitialAndResume refreshes the passcode flag.
 */
using System;
using CSCore;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CSCompanion
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoginPage : ContentPage
	{
        VMLogin _vmLogin;

        public LoginPage()
        {
            InitializeComponent();
            this._vmLogin = new VMLogin();
            // Runs before binding so the first display already has an empty password and a busy
            // flag that is off.
            this.InitializeViewModel();

            BindingContext = this._vmLogin;
            // These subscriptions are made once in the constructor and never removed here, so they
            // last as long as the page.
            this.InitializeMessageCenterSubscriptions();

            // Add a tap gesture on the logo to open the server entitlement dialog
            var tapLogoGestureRecognizer = new TapGestureRecognizer();
            tapLogoGestureRecognizer.NumberOfTapsRequired = 2;
            tapLogoGestureRecognizer.Tapped += 
                (object sender, EventArgs e) => 
                { 
                    Navigation.PushModalAsync(new ServerEntitlementPage());
                };
            logo.GestureRecognizers.Add(tapLogoGestureRecognizer);

            this.OnInitialAndResume();
        }

        public void OnInitialAndResume()
        {
            var _deviceInfo = DependencyService.Get<IDeviceInfo>();

            // The device service is looked up on every call; if no implementation is registered,
            // DependencyService.Get returns null and this line throws.
            this._vmLogin.PasscodeExist = _deviceInfo.IsPasscodeSet();
        }

        void OnLogin(object sender, EventArgs args)
        {
            this._vmLogin.IsBusy = true;

            MessagingCenter.Send<DefaultMessagingCenterSender>(new DefaultMessagingCenterSender(), "Login");
        }

        private void InitializeViewModel()
        {
            this._vmLogin.IsBusy = false;

            this._vmLogin.Password = "";

            // The username survives a reset only when RememberMe is true; the password is always
            // cleared.
            if (!this._vmLogin.RememberMe) this._vmLogin.Username = "";
        }

        #region MessageCenter setup
        private void InitializeMessageCenterSubscriptions()
        {
            MessagingCenter.Subscribe<SecurityManager>(this, "LoginSucsessful", sender =>
            {
                this._vmLogin.IsBusy = false;
                // Success is re-sent with this page as the sender, so other listeners can react
                // without knowing about SecurityManager.
                MessagingCenter.Send<LoginPage>(this, "LoginSucsessful");
            });

            MessagingCenter.Subscribe<SecurityManager, Exception>(this, "LoginUnsucsessful", (sender, arg) => {
                // The fields are reset before the alert, so a failed attempt leaves no password in
                // the form.
                this.InitializeViewModel();
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.DisplayAlert(AlertResources.Application_Title, AlertResources.Login_Unsucessful, AlertResources.Label_Ok);
                });
            });

            // Lets the App clear the form, for example when it returns to login, with the same
            // rules as at startup.
            MessagingCenter.Subscribe<App>(this, "ResetUsernameAndPassword", (sender) => {
                this.InitializeViewModel();
            });
        }
        #endregion
    }
}
