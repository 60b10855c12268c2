/*
 * Adds a Documents() extension to the web API client that returns the client's DocumentService. On
 * first use it creates the service and registers it with an embedded configuration file name.
 */
using System.Threading.Tasks;
using System.Diagnostics;
using TeltaLor.Client;
using TeltaLor.Client.Models;

namespace TeltaLor.Documents.Extensions
{
    public static class ClientExtensions
    {
        private const string CONFIGURATION_FILE = "TeltaLor.Documents.Common.Configuration.json";

        public static async Task<IDocumentService> Documents(this ITeltaLorWebApiClient client)
        {
            Trace.TraceInformation("Registering Document Service");

            // A service already registered on this client is reused, so repeated calls return the
            // same instance.
            var service = client.GetService<DocumentService>();
            if (service == null)
            {
                service = new DocumentService(client);
                // Registration is awaited before the service is returned, so callers receive it
                // only after registration has finished.
                await client.RegisterService(service, CONFIGURATION_FILE);
            }

            return service;
        }
    }
}
