/*
 * Lets a developer page ask the server for a deliberate HTTP 500 response so that error handling
 * can be exercised. The constructor subscribes to the "GenerateHttp500" message, and the handler
 * calls the "TeltaLor Companion" GenerateHttp500 action through the client API. Exceptions are
 * wrapped and sent as "InternalException"; no message is sent on success.
 */
using TeltaLor.Client;

using System;
using System.Threading.Tasks;

using Xamarin.Forms;

namespace CSCore
{
    public class DiagnosticsManager : BaseEntityManager
    {
        public DiagnosticsManager()
        {
            InitializeMessageCenterSubscriptions();
        }

        /// <summary>
        /// Executes the GenerateHttp500 action for testing purposes
        /// </summary>
        private async Task GenerateHttp500()
        {
            try
            {
                var clientApi = await SecurityManager.GetClientApi();
                // Sends no parameters, and the response is discarded.
                await clientApi.Get("TeltaLor Companion", "GenerateHttp500", null);
            }
            catch (Exception e)
            {
                CSException ex = new CSException("GenerateHttp500", e);
                MessagingCenter.Send(this, "InternalException", ex);
            }
        }

        private void InitializeMessageCenterSubscriptions()
        {
            // Called by DeveloperToolsPage
            // Causes an HttpException
            // Triggers Events: success=  none,  failure = InternalException
            MessagingCenter.Subscribe<DefaultMessagingCenterSender>(this, "GenerateHttp500", async (sender) =>
            {
                // ConfigureAwait(false) lets the rest of the handler run off the captured context.
                await GenerateHttp500().ConfigureAwait(false);
            });

        }

    }
}
