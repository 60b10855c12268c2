/*
 * Concrete patient task view model; all behavior comes from VMPatientTaskBase.
 */
using TeltaLor.PatientTasks.Models.ViewModels;

namespace CSCompanion
{
    public class VMPatientTask : VMPatientTaskBase
    {
        public VMPatientTask(PatientTask thePatientTask) : base(thePatientTask) { }
    }
}
