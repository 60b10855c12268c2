/*
 * Page whose bindings resolve against a new VMHome created in the constructor after the XAML
 * loads.
 */
using CSCore;

using Xamarin.Forms;

namespace CSCompanion
{
    public partial class AboutDetailPage : ContentPage
    {
        private VMHome _vmHome;
        public AboutDetailPage()
        {
            InitializeComponent();
            _vmHome = new VMHome();
            BindingContext = _vmHome;
        }
    }
}
