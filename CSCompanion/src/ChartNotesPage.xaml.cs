using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CSCore;
using TeltaLor.ChartNotes.Models.ViewModels;

namespace CSCompanion
{
    /// <summary>
    /// Chart Notes Page
    /// 
    /// Page that lists chart notes for a resident. Can tap on a chart to load the details page.
    /// Also has an add button to create a new chart note
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChartNotesPage : ContentPage
    {
        //Members
        private VMChartNotes _vmChartNotes;
        private ResidentDetail _resident;

        /// <summary>
        /// Constructor
        /// 
        /// Creates the view model and sets the binding
        /// </summary>
        public ChartNotesPage(ResidentDetail resident)
        {
            _resident = resident;
            _vmChartNotes = new VMChartNotes();
            // The display name is built as "Last, First". For example, LastName "Smith" and
            // FirstName "Ann" give "Smith, Ann".
            _vmChartNotes.ResidentsName = _resident.LastName + ", " + _resident.FirstName;

            InitializeComponent();
            BindingContext = _vmChartNotes;

            listViewChartNotes.ItemTapped += OnChartNoteSelected;
        }


        /// <summary>
        /// On Chart Note Selected
        /// 
        /// Called when a chart note on the list is tapped. Opens the chart note page for the
        /// selected chart note
        /// </summary>
        private void OnChartNoteSelected(Object sender, ItemTappedEventArgs e)
        {
            // Returns early when nothing is selected, so the cast of e.Item below only runs with a
            // selected row.
            if (((ListView)sender).SelectedItem == null)
            {
                return;
            }

            var residentsName = _resident.LastName + ", " + _resident.FirstName;
            Navigation.PushAsync(new ChartNotePage((VMChartNote)e.Item, residentsName));
        }


        /// <summary>
        /// On Add Button Clicked
        /// 
        /// Called when add button is tapped
        /// </summary>
        private void OnAddButtonClicked(Object sender, EventArgs args)
        {
            // Disabled to stop a double tap from pushing two edit pages; it is enabled again in
            // OnAppearing.
            addButton.IsEnabled = false;

            var clock = App.clockService.Clock;
            var cn = new ChartNote()
            {
                ContactGUID = SecurityManager.UserInfo.ContactId,
                EnteredDateTime = clock.GetLocalDateTime(),
                PatientGUID = _resident.PatientGuid
            };
            Navigation.PushAsync(new ChartNoteEditPage(cn, _vmChartNotes.ResidentsName));
        }


        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MessagingCenter.Unsubscribe<ChartNotesManager, List<ChartNote>>(this,
                PubSubTopic.ChartNotesResult);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            addButton.IsEnabled = true;
            //Subscribe to manager responses
            SubscribeToChartNotesManagerResult();

            // The list is reloaded on every appearance, so notes created or edited on pages above
            // it show up when the user returns.
            Refresh();
        }

        private void Refresh()
        {
            //Request the resident's chart notes
            _vmChartNotes.IsRefreshing = true;
            MessagingCenter.Send(new DefaultMessagingCenterSender(),
                PubSubTopic.RequestChartNotes,
                _resident.Id);
        }


        //Subscription Methods
        private void SubscribeToChartNotesManagerResult()
        {
            MessagingCenter.Subscribe<ChartNotesManager, List<ChartNote>>(this,
                PubSubTopic.ChartNotesResult,
                (sender, arg) =>
                {
                    //Go to UI thread to do UI updates
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        _vmChartNotes.PrepareMessagesForDisplay(arg);
                    });
                });

        }
    }
}
