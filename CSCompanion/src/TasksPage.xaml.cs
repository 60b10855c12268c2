/*
 * Shows the tasks for one folder and reloads them on each appearing and on pull-to-refresh.
 * Refresh turns on the refresh indicator and sends RequestOrgTasks. OrganizationTaskManager
 * answers with SuccessfulRequestOrgTaskResult carrying the task list, or with
 * UnsuccessfulRequestOrgTaskResult carrying a CSException. Subscriptions are added in OnAppearing
 * and removed in OnDisappearing, so they exist only while the page is showing.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CSCore;
using System.Collections.Generic;

namespace CSCompanion
{
    public partial class TasksPage : ContentPage
    {
        /// <summary>
        /// This stays -1 when the parameterless constructor is used.
        /// </summary>
        private int _folderId = -1;
        private VMTasks _vmTasks = new VMTasks();

        public TasksPage()
        {
            Initialize();
        }

        public TasksPage(int aFolderId)
        {
            _folderId = aFolderId;
            Initialize();
        }

        private void Initialize()
        {
            // Both constructors share this path, and the folder id reaches the view model only
            // through this line.
            _vmTasks.FolderId = _folderId;
            InitializeComponent();
            BindingContext=_vmTasks;
            listViewTasks.ItemTapped += (sender, e) =>
            {
                // Tapped items must be VMTaskDetail, or the cast throws.
                var detailTaskPage = new DetailTaskPage((VMTaskDetail)e.Item, true);
                Navigation.PushAsync(detailTaskPage);
            };
            listViewTasks.RefreshCommand = new Command(() => { Refresh(); });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<OrganizationTaskManager, List<OrganizationTask>>(this, "SuccessfulRequestOrgTaskResult");
            MessagingCenter.Unsubscribe<OrganizationTaskManager, CSException>(this, "UnsuccessfulRequestOrgTaskResult");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            SubscribeToOrganizationTaskResult();
            Refresh();
        }

        private void Refresh()
        {
            _vmTasks.IsRefreshing = true;
            // The request carries no folder id or other payload.
            MessagingCenter.Send(new DefaultMessagingCenterSender(), "RequestOrgTasks");
        }

        private void SubscribeToOrganizationTaskResult()
        {
            MessagingCenter.Subscribe<OrganizationTaskManager, List<OrganizationTask>>(this, "SuccessfulRequestOrgTaskResult", (sender, tasks) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    _vmTasks.PrepareMessagesForDisplay(tasks);
                });
            });

            MessagingCenter.Subscribe<OrganizationTaskManager, CSException>(this, "UnsuccessfulRequestOrgTaskResult", (sender, exception) =>
            {
                // On failure the indicator is cleared on the main thread, while ShowMainPage is
                // sent from whichever thread delivered the failure.
                Device.BeginInvokeOnMainThread(() => _vmTasks.IsRefreshing = false);
                MessagingCenter.Send(new DefaultMessagingCenterSender(), "ShowMainPage");
            });
        }
    }
}
