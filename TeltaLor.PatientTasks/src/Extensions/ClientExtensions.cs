/*
 * Extends the web API client with a PatientTasks accessor that returns its patient task service.
 * If none is attached yet, it creates one and registers it with a named configuration file.
 */
using TeltaLor.Client;
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace TeltaLor.PatientTasks.Extensions
{
    public static class ClientExtensions
    {
        private const string CONFIGURATION_FILE = "TeltaLor.PatientTasks.Common.Configuration.json";

        public static async Task<IPatientTasksService> PatientTasks(this ITeltaLorWebApiClient client)
        {
            Trace.TraceInformation("Registering Patient Task Service");
            // check if webApiClient already has patient tasks service registered
            PatientTasksService service = client.GetService<PatientTasksService>();

            // Only a null lookup builds and registers a new service; otherwise the existing
            // instance is returned unchanged.
            if (service == null)
            {
                service = new PatientTasksService(client);

                await client.RegisterService(service, CONFIGURATION_FILE);
            }

            return service;
        }
    }
}
