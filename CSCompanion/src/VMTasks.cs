/*
 * Filters and orders one folder's tasks for the task list and publishes them together with the
 * empty and refreshing flags. FolderId must be set before PrepareMessagesForDisplay is called,
 * because that call reads it to choose the filter.
 */
using System.Collections.Generic;
using System.Linq;
using CSCore;

namespace CSCompanion
{
    /// <summary>
    /// The facility tasks of one folder: folder 0 (My Tasks) holds the tasks assigned to the
    /// signed-in user, any other folder every task. Tasks due first come first.
    /// </summary>
    public class VMTasks : VMBase
    {
        public const int MyTasksFolderId = 0;

        bool _isRefreshing;
        bool _displayNoDataFound;
        IList<VMTaskDetail> _tasks;

        public int FolderId { get; set; }

        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set { SetProperty(ref _isRefreshing, value); }
        }

        public bool DisplayNoDataFound
        {
            get { return _displayNoDataFound; }
            set { SetProperty(ref _displayNoDataFound, value); }
        }

        public IList<VMTaskDetail> Tasks
        {
            get { return _tasks; }
            set { SetProperty(ref _tasks, value); }
        }

        public void PrepareMessagesForDisplay(List<OrganizationTask> tasks)
        {
            IEnumerable<OrganizationTask> shown = tasks ?? new List<OrganizationTask>();
            if (FolderId == MyTasksFolderId)
            {
                // The signed-in user's contact id, as text, is compared with each task's
                // AssignedUserId ignoring case. A task whose AssignedUserId is null never matches.
                var me = SecurityManager.UserInfo.ContactId.ToString();
                shown = shown.Where(t => string.Equals(t.AssignedUserId, me, System.StringComparison.OrdinalIgnoreCase));
            }

            // OrderBy is stable, so tasks with equal due times keep the order they arrived in; the
            // filter runs only here, when ToList enumerates.
            Tasks = shown.OrderBy(t => t.DueDateTime).Select(t => new VMTaskDetail(t)).ToList();
            DisplayNoDataFound = Tasks.Count == 0;
            IsRefreshing = false;
        }
    }
}
