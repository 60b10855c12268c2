/*
 * Wraps one OrganizationTask as read-only display properties. Most fields pass straight through,
 * while the due and overdue times become text through UserClockServiceSmartFormat and
 * App.clockService.Clock.
 */
using CSCore;
using TeltaLor.Clock;

namespace CSCompanion
{
    /// <summary>
    /// One facility task as the list and the detail page show it; dates go through the user's
    /// clock.
    /// </summary>
    public class VMTaskDetail : VMBase
    {
        /// <summary>
        /// Set once and never replaced; every property reads it live, so changes made elsewhere to
        /// the same task object show on the next read.
        /// </summary>
        OrganizationTask _task;

        public VMTaskDetail(OrganizationTask aTask)
        {
            _task = aTask;
        }

        public OrganizationTask TheTask
        {
            get { return _task; }
        }

        public string Title
        {
            get { return _task.Title; }
        }

        public string Description
        {
            get { return _task.Description; }
        }

        public string DueDateTime
        {
            // Formatted anew on each read; nothing in this class raises a change notice for it, so
            // a bound label updates only when the binding reads it again.
            get { return UserClockServiceSmartFormat.SmartDateTime(App.clockService.Clock, _task.DueDateTime); }
        }

        public string OverdueDateTime
        {
            get { return UserClockServiceSmartFormat.SmartDateTime(App.clockService.Clock, _task.OverdueDateTime); }
        }

        public string AssignedUser
        {
            get { return _task.AssignedUser; }
        }

        public string DataToRecord
        {
            get { return _task.DataToRecord; }
        }

        public string Note
        {
            get { return _task.Note; }
        }

        public bool IsCompleted
        {
            get { return _task.IsCompleted; }
        }
    }
}
