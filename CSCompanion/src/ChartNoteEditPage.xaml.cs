using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CSCore;
using TeltaLor.ChartNotes.Models.ViewModels;
using CSCompanion.Extensions;

namespace CSCompanion
{
    /// <summary>
    /// Chart Note Edit Page
    /// 
    /// This page supports the ability to both create a new chart note and edit an existing chart
    /// note
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChartNoteEditPage : ContentPage
    {
        //Members
        private VMChartNoteEdit _vmChartNoteEdit;
        /// <summary>
        /// Guards against duplicate saves; it is reset when a success result arrives and when the
        /// page shows again, as after a failed save.
        /// </summary>
        private bool _saving;
        /// <summary>
        /// The parent page is optional; it is null when the page is opened to create a new note.
        /// </summary>
        private ChartNotePage _parentPage;

        /// <summary>
        /// Constructor
        /// 
        /// Starts up the page and prepares the toolbar item for saving
        /// </summary>
        public ChartNoteEditPage(ChartNote cNote, string residentsName, ChartNotePage parentPage = null)
        {
            _saving = false;
            _parentPage = parentPage;

            // The toolbar item is added before InitializeComponent so the Save button is present
            // regardless of what the XAML declares.
            ToolbarItem saveToolBtn = new ToolbarItem("Save", "", OnSave);
            this.ToolbarItems.Add(saveToolBtn);

            _vmChartNoteEdit = new VMChartNoteEdit(cNote);
            _vmChartNoteEdit.ResidentsName = residentsName;
            InitializeComponent();
            BindingContext = _vmChartNoteEdit;
            // A null Id marks a note that the server has not stored yet. The same test picks
            // between create and update in OnSave.
            Title = cNote.Id != null ? "Edit Note" : "New Note";
        }


        /// <summary>
        /// On Save
        /// 
        /// Called when the save toolbar button is pressed. Checks to make sure the current model
        /// is valid and if so it sends the message to operations to submit the chart note. It will
        /// either be an update or a create depending on the Id.
        /// </summary>
        private void OnSave()
        {
            // The alert also appears when a save is already in progress, not only when the model
            // is invalid.
            if (_vmChartNoteEdit.ModelIsValidForSaving() && !_saving)
            {
                _saving = true;

                // The result subscription is made before the send, so a fast reply from the
                // manager is not missed.
                if (_vmChartNoteEdit.Raw.Id != null)
                {
                    SubscribeToUpdateChartNoteResult();
                    MessagingCenter.Send(new DefaultMessagingCenterSender(),
                        PubSubTopic.UpdateChartNote,
                        _vmChartNoteEdit.Raw);
                }
                else
                {
                    SubscribeToCreateChartNoteResult();
                    MessagingCenter.Send(new DefaultMessagingCenterSender(),
                        PubSubTopic.CreateChartNote,
                        _vmChartNoteEdit.Raw);
                }
            }
            else
            {
                DisplayAlert(AlertResources.Application_Title,
                    string.Format(AlertResources.Chart_Note_Invalid, _vmChartNoteEdit.MissingField),
                    AlertResources.Label_Ok);
            }
        }


        //Lifecycle events

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _saving = false;

            SubscribeToChartNoteCategoryResult();
            // Categories are requested every time the page appears; the subscription above must
            // exist first so the reply is caught.
            MessagingCenter.Send(new DefaultMessagingCenterSender(),
                PubSubTopic.RequestChartNoteCategories);
        }


        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MessagingCenter.Unsubscribe<ChartNotesManager, List<ChartNoteCategory>>(this,
                PubSubTopic.ChartNoteCategoriesResult);
        }


        //Subscribe methods

        /// <summary>
        /// Subscribe to Chart Note Category Result
        /// 
        /// Listens for the categories available from the server to the picker
        /// </summary>
        private void SubscribeToChartNoteCategoryResult()
        {
            MessagingCenter.Subscribe<ChartNotesManager, List<ChartNoteCategory>>(this,
                PubSubTopic.ChartNoteCategoriesResult,
                (sender, arg) =>
                {
                    //Go to UI thread to do UI updates
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        _vmChartNoteEdit.LoadCategories(arg);
                    });
                });
        }


        /// <summary>
        /// Subscribe to Update Chart Note Result
        /// 
        /// Subscribes to the success of an update message to a chart note
        /// </summary>
        public void SubscribeToUpdateChartNoteResult()
        {
            MessagingCenter.Subscribe<ChartNotesManager, ChartNote>(this,
                PubSubTopic.UpdateChartNoteResult,
                (sender, arg) =>
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // The result subscription is removed as soon as the reply arrives, so each
                        // save handles only one reply.
                        _saving = false;
                        MessagingCenter.Unsubscribe<ChartNotesManager, ChartNote>(this,
                            PubSubTopic.UpdateChartNoteResult);
                        if (_parentPage != null)
                        {
                            // This tells the parent ChartNotePage to keep its own update
                            // subscription when it reappears.
                            _parentPage.EditIndicator = true;
                        }
                        // The page is popped first and the page-level message is sent afterwards.
                        // ChartNotePage then pops itself, which returns the user to the list.
                        await NavigationExtension.SafePopAsync(this, false);
                        MessagingCenter.Send(this, PubSubTopic.UpdateChartNoteResult);
                    });
                });
        }


        /// <summary>
        /// Subscribe to Create Chart Note Result
        /// 
        /// Subscribes to the success of a create chart note message
        /// </summary>
        public void SubscribeToCreateChartNoteResult()
        {
            MessagingCenter.Subscribe<ChartNotesManager, ChartNote>(this,
                PubSubTopic.CreateChartNoteResult,
                (sender, arg) =>
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        _saving = false;
                        MessagingCenter.Unsubscribe<ChartNotesManager, ChartNote>(this,
                            PubSubTopic.CreateChartNoteResult);
                        // After a create the page only pops itself, because no detail page sits
                        // underneath it.
                        await NavigationExtension.SafePopAsync(this, false);
                    });
                });
        }
    }
}
