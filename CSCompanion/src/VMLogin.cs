/*
 * Holds login form state on top of the credential object taken from SecurityManager, so typed
 * username, password and remember-me are written into that credential. The login button is enabled
 * only while username and password are both non-empty and PasscodeExist is true, re-evaluated
 * whenever username or password changes. PasscodeExist starts as true, which also raises
 * ShowNoPasscodeText; the not-exist message is fixed from AlertResources.
 */
using CSCore;
using System;
namespace CSCompanion
{
    public class VMLogin : VMBase
    {

        private string _passcodeMessage = AlertResources.Passcode_Does_Not_Exist_text;
        private bool _passcodeExist;
        /// <summary>
        /// Taken from SecurityManager at construction; Username and the button check assume it is
        /// not null, while Password and RememberMe guard against null.
        /// </summary>
        protected Credential _credential;
        private bool _enbableLoginButton = false;
        private bool _isBusy = false;

        public VMLogin()
        {
            _credential = SecurityManager.Credential;
            PasscodeExist = true;
        }

        public string PasscodeDoesNotExistText
        {
            get { return _passcodeMessage; }
        }

        public bool PasscodeExist
        {
            get { return _passcodeExist; }
            set
            {
                SetProperty(ref _passcodeExist, value);
                // ShowNoPasscodeText is derived from this flag, so its change is announced
                // alongside.
                OnPropertyChanged("ShowNoPasscodeText");
            }
        }

        public bool ShowNoPasscodeText
        {
            get
            {
                if (_passcodeExist == false)
                    return true;
                else
                    return false;
            }
        }

        public bool EnableLoginButton
        {
            get { return _enbableLoginButton; }
            private set { SetProperty(ref _enbableLoginButton, value); }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetProperty(ref _isBusy, value); }
        }

        public string Username
        {
            get { return _credential.Username; }
            set
            {
                // The button state is re-evaluated only when SetProperty returns true, so
                // re-entering the same value skips the check.
                if (SetProperty(_credential, value))
                    DetermineIfLoginButtonShouldBeEnabled();
            }
        }

        public string Password
        {
            get
            {
                string returnValue = "";
                if (_credential != null)
                    returnValue = _credential.Password;
                return returnValue;
            }
            set
            {
                if (SetProperty(_credential, value))
                    DetermineIfLoginButtonShouldBeEnabled();
            }
        }

        public bool RememberMe
        {
            get
            {
                bool returnvalue = false;
                if (_credential != null)
                    returnvalue = _credential.RememberMe;
                return returnvalue;
            }
            set
            {
                if (_credential != null)
                    SetProperty(_credential, value);
            }
        }

        public string OSNameAndVersion
        {
            get
            {
                // Resolved from the Xamarin.Forms DependencyService on each read and joined as
                // "name - version".
                var deviceInfo = Xamarin.Forms.DependencyService.Get<IDeviceInfo>();
                return string.Format("{0} - {1}", deviceInfo.SystemName(), deviceInfo.SystemVersion());
            }
        }

        void DetermineIfLoginButtonShouldBeEnabled()
        {
            if (!String.IsNullOrEmpty(_credential.Username) && !String.IsNullOrEmpty(_credential.Password) && PasscodeExist)
                EnableLoginButton = true;
            else
            {
                // False is written only while the button is enabled, avoiding a redundant change
                // notice.
                if (_enbableLoginButton)
                    EnableLoginButton = false;
            }
        }

    }
}
