/*
 * Fetches the current user's item counts from the "TeltaLor Companion" API whenever a
 * MenuCountSender sends "GetItemCounts". It replies with "SuccessfulItemCountsResult" carrying the
 * UserItemCounts result. On any exception, including failure to obtain the client API, it sends a
 * CSException named after the method as "InternalException".
 */
using System;
using System.Threading.Tasks;
using TeltaLor.Client;
using TeltaLor.Client.Models;
using Xamarin.Forms;

namespace CSCore
{
    public class ItemsCountManager : BaseEntityManager
    {
        public ItemsCountManager()
        {
            InitializeMessageCenterSubscriptions();
        }

        private async Task RequestCounts()
        {
            try
            {
                var api = await SecurityManager.GetClientApi();
                // The typed local gives the null argument the TeltaLorWebApiClientHttpParms type
                // for overload resolution.
                TeltaLorWebApiClientHttpParms httpParms = null;
                var result = await api.Get<UserItemCounts>("TeltaLor Companion", "RequestCounts", httpParms);
                MessagingCenter.Send(this, "SuccessfulItemCountsResult", result);
            }
            catch (Exception ex)
            {
                var appException = new CSException("RequestCounts", ex);
                MessagingCenter.Send(this, "InternalException", appException);
            }
        }

        private async Task RequestIncidentCount()
        {
            try
            {
                var api = await SecurityManager.GetClientApi();
                TeltaLorWebApiClientHttpParms httpParms = null;
                var result = await api.Get<IncidentCount>("TeltaLor Companion", "RequestIncidentCount", httpParms);
                MessagingCenter.Send(this, "SuccessfulIncidentCountResult", result);
            }
            catch (Exception ex)
            {
                var appException = new CSException("RequestIncidentCount", ex);
                MessagingCenter.Send(this, "InternalException", appException);
            }
        }

        private void InitializeMessageCenterSubscriptions()
        {
            // Only MenuCountSender senders trigger a refresh, and each message starts an
            // independent request, so messages sent in quick succession can produce several
            // overlapping replies.
            MessagingCenter.Subscribe<MenuCountSender>(
                this,
                "GetItemCounts",
                async (sender) => { await RequestCounts().ConfigureAwait(false); });
        }
    }
}
