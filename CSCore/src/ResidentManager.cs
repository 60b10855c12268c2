/*
 * Serves resident data to the UI through MessagingCenter. The constructor subscribes to
 * GetResidents, GetResident and UpdateResidentPhoto from DefaultMessagingCenterSender. Each
 * handler calls the matching web API endpoint through the shared client from
 * SecurityManager.GetClientApi. Every request answers with a success or failure message, and a
 * failure also sends InternalException carrying the request name.
 */
using System;
using System.Threading.Tasks;
using TeltaLor.Client.Models;
using System.Collections.Generic;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace CSCore
{
    public class ResidentManager : BaseEntityManager
    {
        public ResidentManager()
        {
            InitializeMessageCenterSubscriptions();
        }

        /// <summary>
        /// Holds the last successfully fetched list, already sorted. It is null until the first
        /// fetch returns, and left unchanged when the Get call throws before the assignment.
        /// </summary>
        public List<ResidentSummary> Residents { get; private set; }
 
        private async Task RequestResidents()
        {
            try
            {
                var client = await SecurityManager.GetClientApi();
                Residents = await client.Get<List<ResidentSummary>>("TeltaLor Companion", "GetResidents");

                // Sorted in place using current-culture rules, so the broadcast list and this
                // property are the same ordered instance. For example, Brown and adams sort as
                // adams, Brown, whereas an ordinal comparison would put Brown first.
                Residents.Sort((x, y) => string.Compare(x.LastName, y.LastName, StringComparison.CurrentCulture));
                MessagingCenter.Send(this, "SuccessfulResidentsResult", Residents);
            }
            catch(Exception exception)
            {
                string requestDesc = "GetResidents";
                var csException = new CSException(requestDesc, exception);
                // The failure message carries no payload, unlike the success message, which
                // carries the list.
                MessagingCenter.Send(this, "UnsuccessfulResidentsResult");
                MessagingCenter.Send(this, "InternalException", csException);
            }
        }

        private async Task RequestResident(Guid patientId)
        {
            try
            {
                // The key id matches the {id} placeholder in the GetResident endpoint that
                // SecurityManager registers; the Guid is sent in its default hyphenated form.
                var parameters = new TeltaLorWebApiClientHttpParms
                {
                    QuerystringParams = new Dictionary<string, string>
                    {
                        { "id", patientId.ToString() }
                    }
                };

                var client = await SecurityManager.GetClientApi();
                var selectedResident = await client.Get<ResidentDetail>("TeltaLor Companion", "GetResident", parameters); 
                MessagingCenter.Send(this, "SuccessfulResidentResult", selectedResident);
            }
            catch(Exception exception)
            {
                string requestDesc = "GetResident";
                var csException = new CSException(requestDesc, exception);
                MessagingCenter.Send(this, "UnsuccessfulResidentResult");
                MessagingCenter.Send(this, "InternalException", csException);
            }
        }

        private async Task UpdateResidentPhoto(ResidentDetail resident)
        {
            try
            {
                ResidentPhoto photo = new ResidentPhoto(resident);
                // The resident is wrapped in a ResidentPhoto payload and sent as JSON; the typed
                // response from the Put is discarded.
                var parameters = new TeltaLorWebApiClientHttpParms { Payload = CSJsonConvert.Serialize(photo)};
                
                var client = await SecurityManager.GetClientApi();
                await client.Put<ResidentDetail>("TeltaLor Companion", "UpdateResidentPhoto", parameters);
                // The sound plays only after the Put returns without throwing, and before the OK
                // message is sent.
                PlaySubmitSuccessfulSound();
                MessagingCenter.Send(this, "UpdateResidentPhotoResultOk");
            }
            catch(Exception exception)
            {
                string requestDesc = "UpdateResidentPhoto";
                var csException = new CSException(requestDesc, exception);
                MessagingCenter.Send(this, "UpdateResidentPhotoResultNotOk");
                MessagingCenter.Send(this, "InternalException", csException);
            }
        }

        private void InitializeMessageCenterSubscriptions()
        {
            // With DefaultMessagingCenterSender as the sender type, only messages sent with that
            // sender type reach these handlers.
            MessagingCenter.Subscribe<DefaultMessagingCenterSender>(this, "GetResidents", async (sender) =>
            {
                await RequestResidents().ConfigureAwait(false);
            });

            MessagingCenter.Subscribe<DefaultMessagingCenterSender, Guid>(this, "GetResident", async (sender, patientId) =>
            {
                await RequestResident(patientId).ConfigureAwait(false);
            });

            MessagingCenter.Subscribe<DefaultMessagingCenterSender, ResidentDetail>(this, "UpdateResidentPhoto", async (sender, resident) =>
            {
                await UpdateResidentPhoto(resident).ConfigureAwait(false);
            });
        }
    }
}
