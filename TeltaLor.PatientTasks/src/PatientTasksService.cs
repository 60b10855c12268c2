/*
 * Sends patient task requests through the shared web API client under this service's ModuleName.
 * Creates, updates and completions merge the view model into a request-specific domain model with
 * ReflectionHelper.Merge and send it as a JSON payload. Single reads, patient lists and deletes
 * pass one id as the "id" query parameter, and the organization and PRN lists send no parameters.
 */
using TeltaLor.Client;
using TeltaLor.Client.Common;
using TeltaLor.Client.Models;
using TeltaLor.PatientTasks.Models.Domain;
using TeltaLor.PatientTasks.Models.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TeltaLor.PatientTasks
{
    public class PatientTasksService : ApiServiceBase, IPatientTasksService
    {
        /// <summary>
        /// The client is kept in the base-class field _client that every operation uses; no request
        /// is made here.
        /// </summary>
        public PatientTasksService(ITeltaLorWebApiClient client)
        {
            _client = client;
        }
        public async Task<PatientTask> CompletePatientTask(PatientTask patientTask)
        {
            PatientTaskCompleteModel model = ReflectionHelper.Merge(new PatientTaskCompleteModel(), patientTask);
            // The view model calls this value CompletedResults and the domain model
            // CompleteResults, so it is copied by hand after the merge.
            model.CompleteResults = patientTask.CompletedResults;
            TeltaLorWebApiClientHttpParms parameters = new TeltaLorWebApiClientHttpParms()
            {
                Payload = CSJsonConvert.Serialize(model)
            };

            return await _client.Put<PatientTask>(ModuleName, "CompletePatientTask", parameters);
        }

        public async Task<PatientTask> CreatePatientTask(PatientTask patientTask)
        {
            // Serializing the post model limits the request body to that model's own properties:
            // patient, appointment, text, reminder and schedule.
            PatientTaskPostModel model = ReflectionHelper.Merge(new PatientTaskPostModel(), patientTask);
            TeltaLorWebApiClientHttpParms parameters = new TeltaLorWebApiClientHttpParms()
            {
                Payload = CSJsonConvert.Serialize(model)
            };

            return await _client.Post<PatientTask>(ModuleName, "PostPatientTask", parameters);
        }

        public async Task DeletePatientTask(Guid patientTaskId)
        {
            TeltaLorWebApiClientHttpParms parameters = new TeltaLorWebApiClientHttpParms()
            {
                QuerystringParams = new Dictionary<string, string>()
                {
                    { "id", patientTaskId.ToString() }
                }
            };

            // The string response is awaited and discarded.
            await _client.Delete<string>(ModuleName, "DeletePatientTask", parameters);
        }

        public async Task<PatientTask> GetPatientTask(Guid taskId)
        {
            TeltaLorWebApiClientHttpParms parameters = new TeltaLorWebApiClientHttpParms()
            {
                QuerystringParams = new Dictionary<string, string>()
                {
                    { "id", taskId.ToString() }
                }
            };

            return await _client.Get<PatientTask>(ModuleName, "GetPatientTask", parameters);
        }

        public async Task<List<PatientTask>> GetPatientTasks(Guid patientId)
        {
            // The patient id goes under the same "id" key as in GetPatientTask; the action name
            // alone tells the two apart.
            TeltaLorWebApiClientHttpParms parameters = new TeltaLorWebApiClientHttpParms()
            {
                QuerystringParams = new Dictionary<string, string>()
                {
                    { "id", patientId.ToString() }
                }
            };

            return await _client.Get<List<PatientTask>>(ModuleName, "GetPatientTasks", parameters);
        }

        public async Task<List<OrganizationPatientTask>> GetPatientTasksForOrgaization()
        {
            // No query or payload is sent; the request carries only the module and action.
            return await _client.Get<List<OrganizationPatientTask>>(ModuleName, "OrganizationPatientTasks", null);
        }

        public async Task<List<PRNResult>> GetPRNResultCodes()
        {
            return await _client.Get<List<PRNResult>>(ModuleName, "PRNResultCodes", null);
        }

        public async Task<PatientTask> UpdatePatientTask(PatientTask patientTask)
        {
            // As with create, the serialized put model decides which fields reach the server; its
            // Id identifies the task to update.
            PatientTaskPutModel model = ReflectionHelper.Merge(new PatientTaskPutModel(), patientTask);
            TeltaLorWebApiClientHttpParms parameters = new TeltaLorWebApiClientHttpParms()
            {
                Payload = CSJsonConvert.Serialize(model)
            };

            return await _client.Put<PatientTask>(ModuleName, "PutPatientTask", parameters);
        }
    }
}
