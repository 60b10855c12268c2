/*
 * Loads a page defined entirely in XAML, with no logic of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CSCompanion
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class InitializationPage : ContentPage
	{
        public InitializationPage()
        {
            InitializeComponent();
        }
	}
}
