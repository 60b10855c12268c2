/*
 * Forwards "ApplicationLogging" messages to the API. Each LogExceptionEvent is wrapped in an
 * ApplicationError, serialized to JSON as the request payload and posted to the "TeltaLor
 * Companion" "LogEvent" action. Every failure is swallowed, so logging never sends an
 * InternalException or any reply.
 */
using System;
using System.Threading.Tasks;
using TeltaLor.Client;
using TeltaLor.Client.Models;
using Xamarin.Forms;

namespace CSCore
{
    public class LogEventManager : BaseEntityManager
    {
        public LogEventManager()
        {
            InitializeMessageCenterSubscriptions();
        }

        private async Task LogEvent(LogExceptionEvent logEvent)
        {
            try
            {
                var apiModel = new ApplicationError(logEvent);
                var httpParms = new TeltaLorWebApiClientHttpParms
                {
                    Payload = CSJsonConvert.Serialize(apiModel)
                };
                // The client API is fetched after the payload is built, so a serialization error
                // ends the attempt before any network call.
                var api = await SecurityManager.GetClientApi();
                await api.Post("TeltaLor Companion", "LogEvent", httpParms);
            }
            catch (Exception) { }
        }

        private void InitializeMessageCenterSubscriptions()
        {
            MessagingCenter.Subscribe<DefaultMessagingCenterSender, LogExceptionEvent>(
                this,
                "ApplicationLogging",
                async (sender, logEvent) => { await LogEvent(logEvent).ConfigureAwait(false);  });
        }
    }
}
