/*
 * Builds the list of open patient tasks. ApplyPatientTasksToViewModelList sorts the incoming tasks
 * by scheduled time, drops completed ones and wraps each in VMPatientTask. It then publishes the
 * list through PatientTasks, sets DisplayNoDataFound, and ends the refresh state.
 */
using System.Collections.Generic;
using System.Linq;
using TeltaLor.PatientTasks.Models.ViewModels;

namespace CSCompanion
{
    public class VMPatientTasks : VMBase
    {
        /// <summary>
        /// The list is replaced as a whole on each load, so bindings see a new list rather than
        /// changes made in place.
        /// </summary>
        private IList<VMPatientTask> _patientTasks;
        private bool _displayNoDataFound;
        private bool _isRefreshing;

        private string _residentsName;

        public VMPatientTasks()
        {
        }

        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                SetProperty(ref _isRefreshing, value);
            }
        }


        public IList<VMPatientTask> PatientTasks
        {
            get { return _patientTasks; }
            set
            {
                SetProperty(ref _patientTasks, value);
            }
        }

        /// <summary>
        /// True means nothing is available to show.
        /// </summary>
        public bool DisplayNoDataFound
        {
            get { return _displayNoDataFound; }
            set
            {
                SetProperty(ref _displayNoDataFound, value);
            }
        }

        public string ResidentsName
        {
            get { return _residentsName; }
            set
            {
                SetProperty(ref _residentsName, value);
            }
        }

        public void ApplyPatientTasksToViewModelList(List<PatientTask> patientTasks)
        {
            LoadPatientTasks(patientTasks);
        }

        private void LoadPatientTasks(List<PatientTask> patientTasks)
        {
            if (patientTasks != null)
            {
                // Sorted ascending by ScheduledDateTime, so the earliest task comes first. The
                // caller's list keeps its order, because a new list is assigned to the parameter.
                patientTasks = (from task in patientTasks
                                orderby task.ScheduledDateTime
                                select task).ToList<PatientTask>();

                List<VMPatientTask> list = new List<VMPatientTask>();

                foreach (PatientTask patientTask in patientTasks)
                {
                    if (patientTask.IsComplete) continue; //only list not completed tasks

                    VMPatientTask vmPatientTask = new VMPatientTask(patientTask);
                    list.Add(vmPatientTask);
                }

                PatientTasks = list;

                // If every input task was complete, the list is empty and DisplayNoDataFound
                // becomes true.
                if (PatientTasks.Count > 0)
                {
                    DisplayNoDataFound = false;
                }
                else
                {                    
                    DisplayNoDataFound = true;
                }
            }
            else
            {
                // A null input leaves PatientTasks as it was and only raises the no-data flag.
                DisplayNoDataFound = true;
            }

            // Runs on every path, so IsRefreshing is always false after a load.
            IsRefreshing = false;
        }
    }
}
