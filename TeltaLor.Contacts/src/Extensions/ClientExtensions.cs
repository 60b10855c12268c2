using TeltaLor.Client;
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace TeltaLor.Contacts.Extensions
{
    /// <summary>
    /// Entry point for obtaining the contact service from an API client.
    /// </summary>
    public static class ClientExtensions
    {
        private const string CONFIGURATION_FILE = "TeltaLor.Contacts.Common.Configuration.json";

        /// <summary>
        /// Returns an Contact service client that will allow interaction with the Contact REST service.
        /// </summary>
        /// <param name="client">The API client to construct the service client with.</param>
        /// <returns>A initialized contact service client.</returns>
        public static async Task<IContactService> Contacts(this ITeltaLorWebApiClient client)
        {
            Trace.TraceInformation("Registering Contact Service");

            // Reuses a registered instance, so repeated calls never register a second service.
            var service = client.GetService<ContactService>();

            if (service == null)
            {
                // Registration loads the named configuration resource before the service is handed
                // out.
                service = new ContactService(client);

                await client.RegisterService(service, CONFIGURATION_FILE);
            }

            return service;
        }

    }
}
