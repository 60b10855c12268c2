using CSCore;

namespace CSCompanion
{
    /// <summary>
    /// Recording why a facility task was not completed; the text writes through to the task.
    /// </summary>
    public class VMTaskException : VMBase
    {
        OrganizationTask _task;

        public VMTaskException(OrganizationTask aTask)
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

        public string Exception
        {
            get { return _task.Exception; }
            set { SetProperty(_task, value); }
        }
    }
}
