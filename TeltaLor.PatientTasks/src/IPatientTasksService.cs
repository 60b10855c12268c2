/*
 * Declares the asynchronous patient task operations: fetching one task or a patient's tasks,
 * creating, updating, completing and deleting a task, and listing organization tasks and PRN
 * result codes.
 */
using TeltaLor.PatientTasks.Models.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TeltaLor.PatientTasks
{
    public interface IPatientTasksService
    {
        Task<PatientTask> GetPatientTask(Guid taskId);
        Task<List<PatientTask>> GetPatientTasks(Guid patientId);
        Task<PatientTask> CreatePatientTask(PatientTask patientTask);
        Task<PatientTask> UpdatePatientTask(PatientTask patientTask);
        Task<PatientTask> CompletePatientTask(PatientTask patientTask);
        Task DeletePatientTask(Guid patientTaskId);
        Task<List<OrganizationPatientTask>> GetPatientTasksForOrgaization();
        Task<List<PRNResult>> GetPRNResultCodes();
    }
}
