/*
 * Records why a task could not be finished and closes it as incomplete, using the same messaging
 * path as comments. Save runs OnSubmit, which refuses a null or empty exception text with an
 * alert. Otherwise it sets CloseIncomplete, subscribes for OrganizationTaskManager's success
 * message and sends CompleteOrganizationTask with the task. On success the page pops itself and
 * relays the message name with itself as sender, and OnDisappearing removes the subscription.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CSCore;
using CSCompanion.Extensions;

namespace CSCompanion
{
    public partial class TaskExceptionPage : ContentPage
    {
        private VMTaskException _vmTaskException;

        /// <summary>
        /// Records an exception for a task; saving sets the CloseIncomplete action and sends it
        /// through the same completion path as a comment.
        /// </summary>
        public TaskExceptionPage(OrganizationTask theTask)
        {
            ToolbarItem submitTaskExBarButton = new ToolbarItem("Save", "", OnSubmit);
            ToolbarItems.Add(submitTaskExBarButton);

            _vmTaskException = new VMTaskException(theTask);
            InitializeComponent();
            BindingContext=_vmTaskException;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<OrganizationTaskManager>(this, "SuccessfulCompleteOrgTaskResult");
        }

        private void OnSubmit()
        {
            // The text is read from the task held by the view model, so whatever the form wrote
            // into TheTask.Exception is what gets checked.
            if (String.IsNullOrEmpty(_vmTaskException.TheTask.Exception))
            {
                DisplayAlert(AlertResources.Task_Completion, AlertResources.Task_Needs_Exception, AlertResources.Label_Ok);
            }
            else
            {
                _vmTaskException.TheTask.Action = (int)OrganizationTaskAction.CloseIncomplete;
                // The subscription must be in place before Send, in case the manager replies
                // during the Send call.
                SubscribeToTaskManagerResult();
                MessagingCenter.Send(new DefaultMessagingCenterSender(), "CompleteOrganizationTask", _vmTaskException.TheTask);
            }
        }

        private void SubscribeToTaskManagerResult()
        {
            // An earlier Save's subscription goes first, so each result is handled once.
            MessagingCenter.Unsubscribe<OrganizationTaskManager>(this, "SuccessfulCompleteOrgTaskResult");
            MessagingCenter.Subscribe<OrganizationTaskManager>(this, "SuccessfulCompleteOrgTaskResult", (sender) =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // The relayed message uses TaskExceptionPage as sender type, so subscribers
                    // keyed on TaskCommentPage do not receive it.
                    await this.SafePopAsync(false);
                    MessagingCenter.Send<TaskExceptionPage>(this, "SuccessfulCompleteOrgTaskResult");
                });
            });
        }
    }
}
