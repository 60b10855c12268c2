/*
 * Shows one organization task with actions to mark it not complete, complete it or assign it. Each
 * action pushes its own page after subscribing to that page's success result. When the page came
 * from a list, a result pops it on the main thread and drops the matching subscription; as the
 * root of a single-page detail it does neither.
 */
using System;

using Xamarin.Forms;
using CSCompanion.Extensions;

namespace CSCompanion
{
    public partial class DetailTaskPage : ContentPage
    {
        VMTaskDetail _vmTastkDetail;
        /// <summary>
        /// The master-detail page passes false here when the task is opened as the root detail.
        /// </summary>
        bool _launchedByList = true;

        public DetailTaskPage(VMTaskDetail theTask, bool launchedByList = true)
        {
            _launchedByList = launchedByList;

            _vmTastkDetail = theTask;

            InitializeComponent();
            BindingContext = _vmTastkDetail;
        }

        void OnNotComplete(object sender, EventArgs e)
        {
            SubscribeToTaskNotCompleteResult();
            Navigation.PushAsync(new TaskExceptionPage(_vmTastkDetail.TheTask));
        }

        void OnComplete(object sender, EventArgs e)
        {
            SubscribeToTaskCompleteResult();
            Navigation.PushAsync(new TaskCommentPage(_vmTastkDetail.TheTask));
        }

        void OnAssign(object sender, EventArgs e)
        {
            SubscribeToTaskAssigned();
            Navigation.PushAsync(new TaskAssignPage(_vmTastkDetail.TheTask));
        }

        void SubscribeToTaskAssigned()
        {
            // Unlike the two handlers below, this one listens to the task manager itself and
            // unsubscribes after the pop finishes rather than before.
            MessagingCenter.Subscribe<CSCore.OrganizationTaskManager>(this, "SuccessfulAssignOrgTaskResult", (sender) =>
            {
                if (_launchedByList)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await this.SafePopAsync(false);
                        MessagingCenter.Unsubscribe<CSCore.OrganizationTaskManager>(this, "SuccessfulAssignOrgTaskResult");
                    });
                }
            });
        }

        /// <summary>
        /// Completing and not completing share the name SuccessfulCompleteOrgTaskResult. Filtering
        /// on the sender type, TaskCommentPage here and TaskExceptionPage below, ties each handler
        /// to the page it pushed.
        /// </summary>
        void SubscribeToTaskCompleteResult()
        {
            MessagingCenter.Subscribe<TaskCommentPage>(this, "SuccessfulCompleteOrgTaskResult", (sender) =>
            {
                if(_launchedByList)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        MessagingCenter.Unsubscribe<TaskCommentPage>(this, "SuccessfulCompleteOrgTaskResult");
                        await this.SafePopAsync(false);
                    });
                }
            });
        }

        void SubscribeToTaskNotCompleteResult()
        {
            MessagingCenter.Subscribe<TaskExceptionPage>(this, "SuccessfulCompleteOrgTaskResult", (sender) =>
            {
                if (_launchedByList)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        MessagingCenter.Unsubscribe<TaskExceptionPage>(this, "SuccessfulCompleteOrgTaskResult");
                        await this.SafePopAsync(false);
                    });
                }
            });
        }
    }
}
