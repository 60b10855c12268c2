/*
 * Returns the chart notes service the client already holds. If there is none, it creates one and
 * registers it with the client and its JSON configuration file, awaiting the registration before
 * returning the service.
 */
using System.Diagnostics;
using System.Threading.Tasks;
using TeltaLor.Client;

namespace TeltaLor.ChartNotes.Extensions
{
	public static class ClientExtensions
	{
		private const string CONFIGURATION_FILE = "TeltaLor.ChartNotes.Common.Configuration.json";

		public static async Task<IChartNotesService> ChartNotes(this ITeltaLorWebApiClient client)
		{
			Trace.TraceInformation("Registering ChartNote Service");

			var service = client.GetService<ChartNotesService>();

			if (service == null)
			{
				service = new ChartNotesService(client);

				await client.RegisterService(service, CONFIGURATION_FILE);
			}

			return service;
		}
	}
}
