/*
 * Wraps one PRN result code as a selectable picker row. ResultCode reads straight through to the
 * wrapped result, and the check state comes from VMSelectableItem.
 */
using TeltaLor.PatientTasks.Models.ViewModels;

namespace CSCompanion
{
    public class VMPRNResultCode : VMSelectableItem
    {
        private PRNResult _prnResultCode;
        public VMPRNResultCode(PRNResult prnResultCode)
        {
            _prnResultCode = prnResultCode;
        }

        public string ResultCode
        {
            get
            {
                return _prnResultCode.ResultCode;
            }
            private set
            {
                SetProperty(_prnResultCode, value);
            }
        }
    }
}
