using System.Collections.Generic;
using CSCore;

namespace CSCompanion
{
    /// <summary>
    /// Completing a facility task: the data it records, checked against the task's value type, and
    /// a note. Both write through to the task.
    /// </summary>
    public class VMTaskComment : VMBase
    {
        OrganizationTask _task;

        public VMTaskComment(OrganizationTask aTask)
        {
            _task = aTask;
            _task.initializeTaskToHandleRecordingOfData();
        }

        public OrganizationTask TheTask
        {
            get { return _task; }
        }

        public string Title
        {
            get { return _task.Title; }
        }

        public string DataToRecord
        {
            get { return _task.DataToRecord; }
        }

        public bool DataToRecordIsList
        {
            get { return _task.DataToRecordType == DataToRecordType.List; }
        }

        public bool DataToRecordIsEntry
        {
            get { return _task.DataToRecordType == DataToRecordType.Text || _task.DataToRecordType == DataToRecordType.Number; }
        }

        public List<string> ValidValues
        {
            get { return _task.ValidValues; }
        }

        public string Data
        {
            get { return _task.Data; }
            set { SetProperty(_task, value); }
        }

        public string Note
        {
            get { return _task.Note; }
            set { SetProperty(_task, value); }
        }

        /// <summary>
        /// Returns an object with dataValid and exceptionMessage: a required result needs a value
        /// type and a value; a number must parse and lie within the bounds that are set (-1 is
        /// none); a list needs its valid values and one of them.
        /// </summary>
        public dynamic ValidData()
        {
            var data = _task.Data;
            var hasData = !string.IsNullOrWhiteSpace(data);
            string message = null;

            if (_task.DataToRecordType == DataToRecordType.None)
            {
                if (_task.IsResultRequired)
                    message = AlertResources.Task_Result_Required_No_Type;
            }
            else if (_task.IsResultRequired && !hasData)
            {
                message = AlertResources.Task_Needs_Data;
            }
            else if (_task.DataToRecordType == DataToRecordType.List && (ValidValues == null || ValidValues.Count == 0))
            {
                message = AlertResources.Task_ValidValues_NotProvided;
            }
            else if (hasData && _task.DataToRecordType == DataToRecordType.Number)
            {
                decimal number;
                if (!decimal.TryParse(data.Trim(), out number))
                    message = AlertResources.Task_Not_Number;
                else if ((_task.MinValueForDataIfNumber != -1 && number < _task.MinValueForDataIfNumber)
                    || (_task.MaxValueForDataIfNumber != -1 && number > _task.MaxValueForDataIfNumber))
                    message = AlertResources.Task_Number_Not_In_Range;
            }
            else if (hasData && _task.DataToRecordType == DataToRecordType.List && !ValidValues.Contains(data))
            {
                message = AlertResources.Task_Needs_Data;
            }

            return new { dataValid = message == null, exceptionMessage = message };
        }
    }
}
