using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CSCore;

using CSCompanion.Extensions;

namespace CSCompanion
{
    /// <summary>
    /// Chart Note Page
    /// 
    /// Page that details a single chart note. Allows the user to return to edit the note
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChartNotePage : ContentPage
    {
        //Members
        private VMChartNote _vmChartNote;

        /// <summary>
        /// Constructor
        /// 
        /// Creates the view model and sets all the bindings
        /// </summary>
        public ChartNotePage(VMChartNote chartNote, string residentsName)
        {
            _vmChartNote = chartNote;
            _vmChartNote.ResidentsName = residentsName;
            // EditIndicator stays false unless the edit page reports a successful update;
            // OnAppearing reads it.
            EditIndicator = false;

            InitializeComponent();
            BindingContext = _vmChartNote;
        }

        public bool EditIndicator { get; set; }


        /// <summary>
        /// On Edit Chart Note
        /// 
        /// Called when the edot button is tapped. Navigates to an edit page 
        /// </summary>
        private void OnEditChartNote(Object sender, EventArgs e)
        {
            // Disabled to stop a double tap from pushing two edit pages; OnAppearing enables it
            // again.
            editButton.IsEnabled = false;
            EditIndicator = false;
                    
            // The subscription is made before the push so the edit page's update message reaches
            // this page.
            SubscribeToUpdateChartNoteResult();

            Navigation.PushAsync(new ChartNoteEditPage(_vmChartNote.Raw, _vmChartNote.ResidentsName, this));
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
            editButton.IsEnabled = true;
            // Coming back without a saved edit removes the subscription so it does not pile up.
            // After a save it stays in place until the message is handled.
            if (!EditIndicator)
            {
                UnsubscribeToUpdateChartNoteResult();
            }
        }

        /// <summary>
        /// Subscribe to Update Chart Note Result
        /// 
        /// Subscribes to the success of an update message to a chart note
        /// </summary>
        public void SubscribeToUpdateChartNoteResult()
        {
            MessagingCenter.Subscribe<ChartNoteEditPage>(this,
                PubSubTopic.UpdateChartNoteResult,
                (sender) =>
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // The subscription is removed before the pop so this page is not popped
                        // twice if the message repeats.
                        UnsubscribeToUpdateChartNoteResult();
                        await NavigationExtension.SafePopAsync(this, false);
                    });
                });
        }

        /// <summary>
        /// Unsubscribe to Update Chart Note Result
        /// 
        /// Unsubscribes to the success of an update message to a chart note
        /// </summary>
        private void UnsubscribeToUpdateChartNoteResult()
        {
            MessagingCenter.Unsubscribe<ChartNoteEditPage>(this,
                PubSubTopic.UpdateChartNoteResult
                );
        }
    }
}
