/*
 * Serves as the master pane. Its buttons broadcast Logout, ShowAboutPage and ShowDiagnosticsPage,
 * its list is exposed so the master-detail page can handle selections, and Reset refreshes the
 * bound VMMenu.
 */
using System;
using Xamarin.Forms;

namespace CSCompanion
{
    public partial class CSMenuPage : ContentPage
    {
        VMMenu _vmMenu;

        public ListView ListView { get { return listView; } }

        public CSMenuPage()
        {
            InitializeComponent();

            _vmMenu = new VMMenu();
            BindingContext = _vmMenu;
        }

        void OnLogout(object sender, EventArgs args)
        {
            // Logout is sent from a DefaultMessagingCenterSender, not from this page, so
            // subscribers must filter on that sender type.
            MessagingCenter.Send(new CSCore.DefaultMessagingCenterSender(), "Logout");
        }

        void OnAbout(object sender, EventArgs args)
        {
            MessagingCenter.Send(this, "ShowAboutPage");
        }

        void OnDiagnostics(object sender, EventArgs args)
        {
            MessagingCenter.Send(this, "ShowDiagnosticsPage");
        }

        public void Reset()
        {
            _vmMenu.Reset();
        }
    }
}
