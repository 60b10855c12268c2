/*
 * Adapts an organization-level patient task to the patient-task wrapper: ReflectionHelper.Merge
 * fills a new PatientTask from it, and the resident name is set as "Last, First".
 */
using TeltaLor.PatientTasks.Models.ViewModels;
using CSCore;

namespace CSCompanion
{
    public class VMOrganizationPatientTask : VMPatientTaskBase
    {
        public VMOrganizationPatientTask(OrganizationPatientTask orgPatientTask)
        {
            var pt = new PatientTask();
            ReflectionHelper.Merge(pt, orgPatientTask);
            _patientTask = pt;
            ResidentsName = orgPatientTask.PatientLastName + ", " + orgPatientTask.PatientFirstName;
        }
    }
}
