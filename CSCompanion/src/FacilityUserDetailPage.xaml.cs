/*
 * Shows a facility user bound to its view model and pushes a password reset page for that same
 * user.
 */
using System;

using Xamarin.Forms;

namespace CSCompanion
{
    public partial class FacilityUserDetailPage : ContentPage
    {
        VMFacilityUser _vmFacilityUser;
        public FacilityUserDetailPage(VMFacilityUser user)
        {
            _vmFacilityUser = user;
            InitializeComponent();
            BindingContext = _vmFacilityUser;
        }

        void OnResetPassword(object sender, EventArgs e)
        {
            Navigation.PushAsync(new FacilityUserPasswordResetPage(_vmFacilityUser));
        }

    }
}
