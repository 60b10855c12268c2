using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CSCore;

namespace CSCompanion
{
    /// <summary>
    /// CSException Alert Page
    /// 
    /// This page supports a specialized display for the CSClient UnhandledResponseReceived
    /// event that came through the whole app
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CSExceptionAlert : ContentPage
    {
        //Members
        private VMExceptionAlert _vmAlert;

        /// <summary>
        /// Constructor
        /// 
        /// Builds out teh alert with the attached exception
        /// </summary>
        public CSExceptionAlert(CSException csException)
        {
            // The view model wraps the exception; the XAML binds to it once BindingContext is set.
            _vmAlert = new VMExceptionAlert(csException);
            InitializeComponent();
            BindingContext = _vmAlert;
        }


        /// <summary>
        /// On More Info Button Clicked
        /// 
        /// Shows additional exception information
        /// </summary>
        private void OnMoreInfoButtonClicked(Object sender, EventArgs e)
        {
            // More detail is shown by switching a bound flag; nothing is reloaded.
            _vmAlert.ShowMoreInfo = true;
        }


        /// <summary>
        /// On Dismiss Button Clicked
        /// 
        /// Requests to dismiss the presentation modal
        /// </summary>
        private void OnDismissButtonClicked(Object sender, EventArgs e)
        {
            // The alert is closed with PopModalAsync, which only works if the alert was pushed as
            // a modal page.
            Navigation.PopModalAsync();
        }
    }
}
