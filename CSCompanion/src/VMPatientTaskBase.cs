/*
 * Presents one PatientTask for display and completion. Descriptions are cleaned of the "Follow-up
 * for" phrase, and the scheduled time is formatted by the app clock.
 * ApplyPRNResultCodesToViewModel fills the result-code picker once. Setting SelectedResultCode
 * either copies the chosen code into CompletedResults or, for "Other", clears CompletedResults and
 * turns on ShowCustomTaskResult.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TeltaLor.Clock;
using TeltaLor.PatientTasks.Models.ViewModels;

namespace CSCompanion
{
    public class VMPatientTaskBase : VMBase
    {
        /// <summary>
        /// This text is removed wherever it appears in a description, not only at the start.
        /// </summary>
        private const string PRNFOLLOWUPFOR = "Follow-up for";

        /// <summary>
        /// Protected so subclasses can reach the wrapped task. The parameterless constructor leaves
        /// it null, and every task-backed property reads it.
        /// </summary>
        protected PatientTask _patientTask;
        private string _residentsName;
        private ObservableCollection<VMPRNResultCode> _resultCodes;
        private VMPRNResultCode _taskResultPickerSelection;
        private bool _showCustomTaskResult;

        public VMPatientTaskBase(PatientTask thePatientTask)
        {
            _patientTask = thePatientTask;

            FinishInitialization();
        }

        public VMPatientTaskBase()
        {
            FinishInitialization();
        }

        /// <summary>
        /// Shared by both constructors, so the result-code list always exists and nothing starts
        /// out selected.
        /// </summary>
        private void FinishInitialization()
        {
            _resultCodes = new ObservableCollection<VMPRNResultCode>();
            _taskResultPickerSelection = null;
            _showCustomTaskResult = false;
        }

        public PatientTask Raw
        {
            get
            {
                return _patientTask;
            }
        }

        public string Name
        {
            get
            {
                return _patientTask.Name;
            }
            private set
            {
                SetProperty(_patientTask, value);
            }
        }

        public string DescriptionForList
        {
            get
            {
                string descriptionReturn = _patientTask.Description;
                // Description is read without a null check, so the task needs a non-null
                // Description.
                if (_patientTask.Description.Contains(PRNFOLLOWUPFOR))
                {
                    // The phrase is removed but the spaces around it stay, so "Follow-up for Pain"
                    // becomes " Pain".
                    descriptionReturn = _patientTask.Description.Replace(PRNFOLLOWUPFOR, "");
                }

                // List text is capped at 30 characters plus "...", so a 40-character description
                // becomes 33 characters.
                if (descriptionReturn.Length > 30)
                {
                    descriptionReturn = descriptionReturn.Substring(0, 30) + "...";
                }

                return descriptionReturn;
            }
        }

        public string Description
        {
            get
            {
                string descriptionReturn = _patientTask.Description;
                if (_patientTask.Description.Contains(PRNFOLLOWUPFOR))
                {
                    descriptionReturn = _patientTask.Description.Replace(PRNFOLLOWUPFOR, "");
                }

                return descriptionReturn;
            }
            private set
            {
                SetProperty(_patientTask, value);
            }
        }

        public string CompletedResults
        {
            get
            {
                return _patientTask.CompletedResults;
            }
            set
            {
                SetProperty(_patientTask, value);
            }
        }

        public string ScheduledDateTime
        {
            get
            {
                // Formatted on every read through App.clockService.Clock.
                return UserClockServiceSmartFormat.SmartDateTime(App.clockService.Clock, _patientTask.ScheduledDateTime);
            }
            set
            {
                SetProperty(_patientTask, value);
            }
        }

        public bool IsPRNFollowup
        {
            get { return _patientTask.IsPRNFollowup; }
            set { SetProperty(_patientTask, value); }
        }

        public bool ShowCustomTaskResult
        {
            get
            {
                return _showCustomTaskResult;
            }
            set
            {
                SetProperty(ref _showCustomTaskResult, value);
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

        public VMPRNResultCode SelectedResultCode
        {
            get
            {
                return _taskResultPickerSelection;
            }
            set
            {
                // The selection is stored before its code is read. The value must be non-null,
                // because ResultCode is read from it.
                SetProperty(ref _taskResultPickerSelection, value);

                // Matching ignores case, so "other", "Other" and "OTHER" all switch to custom
                // entry.
                if (value.ResultCode.Equals("other", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Clearing the result here means a previously picked code is not left as the
                    // result once custom entry starts.
                    CompletedResults = "";
                    ShowCustomTaskResult = true;
                }
                else
                {
                    ShowCustomTaskResult = false;
                    CompletedResults = value.ResultCode;
                }
            }
        }

        public ObservableCollection<VMPRNResultCode> PRNResultCodes
        {
            get { return _resultCodes; }
            set
            {
                SetProperty(ref _resultCodes, value);
            }
        }

        /// <summary>
        /// Fills the choices once, so a page shown again keeps its list and choice; null input adds
        /// nothing, not even "Other".
        /// </summary>
        public void ApplyPRNResultCodesToViewModel(List<PRNResult> resultCodes)
        {
            if (resultCodes != null && PRNResultCodes.Count == 0)
            {
                // Sorted by SeqNo in ascending order. Equal numbers keep their input order,
                // because LINQ orderby is stable.
                var theResultCodes = from result in resultCodes orderby result.SeqNo select result;
                foreach (PRNResult resultCode in theResultCodes)
                {
                    PRNResultCodes.Add(new VMPRNResultCode(resultCode));
                }

                //add "Other" choice
                PRNResult otherCode = new PRNResult() { ResultCode = "Other", SeqNo = int.MaxValue };
                // SeqNo int.MaxValue orders "Other" after every real code, and since it is added
                // after the loop it is always last in the list.
                PRNResultCodes.Add(new VMPRNResultCode(otherCode));
            }
        }

    }
}
