/*
 * Serves two messages about facility personnel: fetching the user list and resetting a user's
 * password. Each handler serializes a payload to JSON, gets the client API from SecurityManager,
 * calls a "TeltaLor Companion" action, and replies over MessagingCenter. The fetched list is kept
 * in FacilityUsers and also sent with the success message. On failure, each handler first sends
 * its own "Unsuccessful..." message and then an "InternalException" message.
 */
using TeltaLor.Client;
using TeltaLor.Client.Extensions;
using TeltaLor.Client.Models;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;

namespace CSCore
{
    public class FacilityUserManager : BaseEntityManager
    {
        /// <summary>
        /// Gets a list of facility personnel
        /// </summary>
        public List<FacilityUser> FacilityUsers { get; private set; }

        public FacilityUserManager()
        {
            InitializeMessageCenterSubscriptions();
        }

        /// <summary>
        /// Executes the GetFacilityUsers action
        /// </summary>
        private async Task RequestFacilityUsers()
        {
            try
            {
                // Only IncludeHome is set. The other flags stay false and Permissions stays an
                // empty array, which under the options' own documentation means no permission
                // filter.
                var queryOps = new FacilityUsersQueryOptions {IncludeHome = true};

                var parameters = new TeltaLorWebApiClientHttpParms
                {
                    Payload = CSJsonConvert.Serialize(queryOps),
                };

                var clientApi = await SecurityManager.GetClientApi();

                // FacilityUsers is assigned only when the call succeeds, so a failed request keeps
                // the previous list.
                FacilityUsers = await clientApi.Post<List<FacilityUser>>("TeltaLor Companion", "GetFacilityUsers", parameters);

                MessagingCenter.Send(this, "SuccessfulFacilityUsersResult", FacilityUsers);
            }
            catch (Exception e)
            {
                CSException ex = new CSException("GetFacilityUsers", e);
                // This message carries no payload and goes out before the InternalException
                // message.
                MessagingCenter.Send(this, "UnsuccessfulFacilityUsersResult");
                MessagingCenter.Send(this, "InternalException", ex);
            }
        }

        /// <summary>
        /// Executes the ResetPassword action
        /// </summary>
        private async Task ResetPassword(PasswordReset model)
        {
            try
            {
                var parameters = new TeltaLorWebApiClientHttpParms
                {
                    Payload = CSJsonConvert.Serialize(model),
                };

                var clientApi = await SecurityManager.GetClientApi();

                // The raw result of the Put is forwarded as-is with the success message.
                var result = await clientApi.Put("TeltaLor Companion", "ResetPassword", parameters);

                PlaySubmitSuccessfulSound();

                MessagingCenter.Send(this, "SuccessfulPasswordReset", result);
            }
            catch (Exception e)
            {
                CSException ex = new CSException("ResetPassword", e);
                MessagingCenter.Send(this, "UnsuccessfulPasswordReset");
                MessagingCenter.Send(this, "InternalException", ex);
            }
        }

        private void InitializeMessageCenterSubscriptions()
        {
            // Success sends "SuccessfulPasswordReset"; failure sends "UnsuccessfulPasswordReset"
            // followed by "InternalException".
            MessagingCenter.Subscribe<DefaultMessagingCenterSender, PasswordReset>(this, "ResetUserPassword", async (sender, model) =>
            {
                await ResetPassword(model).ConfigureAwait(false);
            });

            // Called by FacilityUsersPage
            // Triggers Events: success=  SuccessfulFacilityUsersResult,  failure = InternalException, UnsuccessfulFacilityUsersResult
            MessagingCenter.Subscribe<DefaultMessagingCenterSender>(this, "RequestFacilityUsers", async (sender) =>
            {
                await RequestFacilityUsers().ConfigureAwait(false);
            });
        }

    }
}
