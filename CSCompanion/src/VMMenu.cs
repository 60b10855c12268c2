/*
 * Builds the side menu once at construction from the app's menu manager, keeping only items whose
 * required feature is on and whose security rights the user holds. Reset refreshes the user's
 * display name and the log-in/out button from SecurityManager and must be called to fill them,
 * since the constructor only loads items.
 */
using CSCore;
using QuickMar.Security;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace CSCompanion
{
    public class VMMenu : VMBase
    {
        ObservableCollection<VMMenuItem> _menuItems = new ObservableCollection<VMMenuItem>();
        string _LogInOutButtonText = "";
        FileImageSource _buttonImage = null;
        string _username = "";

        public VMMenu()
        {
            LoadMenu();
        }

        public ObservableCollection<VMMenuItem> MenuItems
        {
            get { return _menuItems; }
            private set { SetProperty(ref _menuItems, value); }
        }

        public string ButtonText
        {
            get { return _LogInOutButtonText; }
            private set { SetProperty(ref _LogInOutButtonText, value); }
        }

        public FileImageSource ButtonImage
        {
            get { return _buttonImage; }
            private set { SetProperty(ref _buttonImage, value); }
        }

        public string UserFullName
        {
            get { return _username; }
            private set { SetProperty(ref _username, value); }
        }

        public void Reset()
        {
            ObtainUsername();
            SetLogInOutButtonText();
        }

        public ICommand LogoutCommand { get; private set; }

        #region Private Helpers

        private void ObtainUsername()
        {
            var user = SecurityManager.UserInfo;

            // No user info yields an empty name instead of null.
            UserFullName = user != null ? user.FullName : "";
        }

        private void SetLogInOutButtonText()
        {
            // The same icon is used for both the login and the logout label.
            ButtonImage = "logout_icn.png";

            // The label follows the login state at the moment Reset runs.
            if (SecurityManager.UserLoggedIn)
                ButtonText = AlertResources.Logout_Text;
            else
                ButtonText = AlertResources.Login_Text;
        }

        void LoadMenu()
        {
            foreach (var item in App.MenuManager.MenuItems)
            {
                if (!string.IsNullOrEmpty(item.RequiresFeature))
                {
                    // An item whose feature is off is left out; the items after it are still read.
                    if (!FeatureIsEnabled(item.RequiresFeature))
                        continue;
                }

                // An item listing no rights is shown to everyone; otherwise UserHasRights decides
                // against the item's whole rights list.
                if (item.SecurityRights.Count == 0 || UserHasRights(item.SecurityRights))
                    MenuItems.Add(new VMMenuItem(item));
            }
        }

        #endregion Private Helpers
    }
}
