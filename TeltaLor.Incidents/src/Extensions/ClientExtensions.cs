/*
 * Adds an Incidents() extension to the web API client that returns the client's existing
 * IncidentService, or creates one and registers it with a configuration file name when the client
 * has none yet.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using TeltaLor.Client;

namespace TeltaLor.Incidents.Extensions
{
	public static class ClientExtensions
	{
		private const string CONFIGURATION_FILE = "TeltaLor.Incidents.Common.Configuration.json";

		public static async Task<IIncidentService> Incidents(this ITeltaLorWebApiClient client)
		{
			Trace.TraceInformation("Registering Incident Service");
			IncidentService service = client.GetService<IncidentService>();
			if (service == null)
			{
				service = new IncidentService(client);
				await client.RegisterService(service, CONFIGURATION_FILE);
			}

			return service;
		}
	}
}
