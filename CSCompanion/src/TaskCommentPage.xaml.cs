/*
 * Shows a comment form for one task and, on Save, completes the task through messaging instead of
 * a direct call. The toolbar Save runs OnSubmit, which checks the view model's data, sets the
 * Close action, subscribes for the manager's success message and then sends
 * CompleteOrganizationTask carrying the task. When OrganizationTaskManager answers, the page pops
 * itself and relays the same message name with itself as sender, so listeners subscribed on
 * TaskCommentPage hear it.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CSCore;
using CSCompanion.Extensions;

namespace CSCompanion
{
    public partial class TaskCommentPage : ContentPage
    {
        private VMTaskComment _vmTaskComment;

        /// <summary>
        /// Opens the comment form for one task; saving marks it completed with a recorded value
        /// (the Close action) and sends it for completion.
        /// </summary>
        public TaskCommentPage(OrganizationTask theTask)
        {
            ToolbarItem saveTaskCommentBarButton = new ToolbarItem("Save", "", OnSubmit);
            ToolbarItems.Add(saveTaskCommentBarButton);

            _vmTaskComment = new VMTaskComment(theTask);
            InitializeComponent();
            BindingContext=_vmTaskComment;

            // The picker only gets choices when the value to record is a list, and they are added
            // in ValidValues order.
            if (_vmTaskComment.DataToRecordIsList)
            {
                foreach (string validValue in _vmTaskComment.ValidValues)
                {
                    dataToRecordPicker.Items.Add(validValue);
                }
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Leaving the page drops any pending result subscription, so a success that arrives
            // after the page has gone is not handled here.
            MessagingCenter.Unsubscribe<OrganizationTaskManager>(this, "SuccessfulCompleteOrgTaskResult");
        }

        private void OnSubmit()
        {
            // ValidData returns a dynamic object: dataValid picks the branch, and exceptionMessage
            // is the alert text when it is false.
            dynamic validation = _vmTaskComment.ValidData();
            if (validation.dataValid)
            {
                _vmTaskComment.TheTask.Action = (int)OrganizationTaskAction.Close;
                // Subscribing before Send means a reply delivered during the Send call is not
                // missed.
                SubscribeToTaskManagerResult();
                MessagingCenter.Send(new DefaultMessagingCenterSender(), "CompleteOrganizationTask", _vmTaskComment.TheTask);
            }
            else
            {
                DisplayAlert(AlertResources.Task_Completion, validation.exceptionMessage, AlertResources.Label_Ok);
            }
        }

        private void SubscribeToTaskManagerResult()
        {
            // An earlier Save's subscription goes first, so each result is handled once.
            MessagingCenter.Unsubscribe<OrganizationTaskManager>(this, "SuccessfulCompleteOrgTaskResult");
            MessagingCenter.Subscribe<OrganizationTaskManager>(this, "SuccessfulCompleteOrgTaskResult", (sender) =>
            {
                // Popping is navigation work, so it is queued on the main thread whatever thread
                // the manager sends from.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await this.SafePopAsync(false);
                    MessagingCenter.Send<TaskCommentPage>(this, "SuccessfulCompleteOrgTaskResult");
                });
            });
        }
    }
}
