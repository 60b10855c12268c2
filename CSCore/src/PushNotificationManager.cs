/*
 * Keeps the server's record of this device's push token current and routes incoming remote
 * notifications. Every entry point is a MessagingCenter subscription registered in the
 * constructor. Two signals lead to SendPushToken: a login or password-change signal from
 * SecurityManager, and a new platform token. SendPushToken builds the token record and posts it
 * only while an auth token is cached. An incoming notification is checked against the live
 * session: if that succeeds it becomes a request for the matching message, task or notification,
 * and otherwise it is cached. Errors are reported through the InternalException message, not
 * thrown.
 */
using System;
using System.Threading.Tasks;
using TeltaLor.Client.Models;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;


namespace CSCore
{
    public class PushNotificationManager : BaseEntityManager
    {
        /// <summary>
        /// Subscriptions are keyed to this instance, so the manager reacts only once constructed,
        /// and a second instance would handle every message a second time.
        /// </summary>
        public PushNotificationManager()
        {
            InitializeMessageCenterSubscriptions();
        }

        private async Task SendPushToken()
        {
            try
            {
                // Logged in means only that an auth token is cached (see
                // SecurityManager.UserLoggedIn); without one the post is skipped and nothing is
                // reported.
                if (!SecurityManager.UserLoggedIn)
                {
                    return;
                }

                PushToken model = BuildPushToken();
                // The record is serialized with a dedicated device-token serializer, not the
                // general JSON helper the other requests use.
                var customSerializer = new DeviceTokenCustomSerializer();
                var payload = customSerializer.Serialize(model);

                var parameters = new TeltaLorWebApiClientHttpParms {
                    Payload = payload
                };

                var client = await SecurityManager.GetClientApi();
                // The response is ignored; success is simply the absence of an exception.
                await client.Post("TeltaLor Companion", "SendPushToken", parameters);
            }
            catch(Exception exception)
            {
                // Failures are not rethrown, so awaiting callers complete normally, and the error
                // reaches InternalException listeners tagged with the request name.
                string requestDesc = "SendPushToken";
                var csException = new CSException(requestDesc, exception);
                MessagingCenter.Send(this, "InternalException", csException);
            }
        }

        private async Task ProcessDeviceToken(string theDeviceToken)
        {
            // A null or blank token is dropped without any message.
            if (!string.IsNullOrWhiteSpace(theDeviceToken))
            {
                // Only iOS and Android are handled; on any other platform nothing is sent.
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        // The token is cached before sending because BuildPushToken reads the iOS
                        // token back from the cache rather than from this argument. The cache also
                        // suppresses repeats: the same token arriving twice posts once, while a
                        // changed token is saved and posted again.
                        var cacheManager = DependencyService.Get<ICacheManager>(DependencyFetchTarget.GlobalInstance);
                        if (cacheManager.Contains("DeviceTokenPropertyKey"))
                        {
                            if (!cacheManager.GetString("DeviceTokenPropertyKey").Equals(theDeviceToken))
                            {
                                cacheManager.Save("DeviceTokenPropertyKey", theDeviceToken);

                                await SendPushToken();
                            }
                        }
                        else
                        {
                            cacheManager.Save("DeviceTokenPropertyKey", theDeviceToken);

                            await SendPushToken();
                        }
                        break;
                    case Device.Android:
                        // Android always posts, and the token sent is fetched from the platform
                        // service while building the record, not taken from the argument.
                        await SendPushToken();
                        break;
                }
            }
        }

        private async Task ProcessRemoteNotification(CSRemoteNotification notidfication)
        {
            try
            {
                // Being logged in is confirmed with a LoginActive round trip. A stale cached token
                // throws here, so the notification is stored instead of dispatched.
                if (SecurityManager.UserLoggedIn)
                {
                    var client = await SecurityManager.GetClientApi();
                    await client.Get("TeltaLor Companion", "LoginActive");
                    RequestRemoteNotificationDetail(notidfication);
                }
                else
                {
                    StoreRemoteNotification(notidfication);
                }
            }
            catch
            {
                // Any failure, including the session check, falls back to caching so the
                // notification is kept.
                StoreRemoteNotification(notidfication);
            }
        }

        private void RequestRemoteNotificationDetail(CSRemoteNotification notification)
        {
            var entityId = notification.EntityId;
            // A null or empty entity id is ignored, as is any entity type other than the three
            // below. Each known type is forwarded with its id to whichever subscriber handles that
            // Get message.
            if (entityId != null && entityId.Length > 0)
            {
                switch (notification.EntityType)
                {
                    case "Message":
                        MessagingCenter.Send(this, "GetSpecificMessage", entityId);
                        break;
                    case "Task":
                        MessagingCenter.Send(this, "GetSpecificTask", entityId);
                        break;
                    case "Notification":
                        MessagingCenter.Send(this, "GetSpecificNotification", entityId);
                        break;
                }
            }
        }

        private void StoreRemoteNotification(CSRemoteNotification notification)
        {
            if (notification != null)
            {
                // Stored as JSON under a fixed cache key; a null notification is skipped.
                string serializedNotif = CSJsonConvert.Serialize(notification);
                var cacheManager = DependencyService.Get<ICacheManager>(DependencyFetchTarget.GlobalInstance);
                cacheManager.Save("RemoteNotificatioonKey", serializedNotif);
            }
        }

        private void InitializeMessageCenterSubscriptions()
        {
            // MessagingCenter delivers only when the sender's type matches. Login signals must
            // therefore come from a SecurityManager, and notification and token messages from a
            // PushToken sender.
            MessagingCenter.Subscribe<SecurityManager>(this, "SendPushTokenAtLogin", async (sender) =>
            {
                await SendPushToken().ConfigureAwait(false);
            });

            MessagingCenter.Subscribe<PushToken, CSRemoteNotification>(this, "ReceivedRemoteNotification", async (sender, notification) =>
            {
                await ProcessRemoteNotification(notification).ConfigureAwait(false);
            });

            // The only synchronous handler; it lets other code dispatch a notification directly,
            // without the session check that ProcessRemoteNotification performs.
            MessagingCenter.Subscribe<DefaultMessagingCenterSender, CSRemoteNotification>(this, "RequestRemoteNotificationDetail", (sender, notification) =>
            {
                RequestRemoteNotificationDetail(notification);
            });

            MessagingCenter.Subscribe<PushToken, string>(this, "ReceivedPushNotificationToken", async (sender, token) =>
            {
                await ProcessDeviceToken(token).ConfigureAwait(false);
            });
        }

        private PushToken BuildPushToken()
        {
            PushToken deviceToken = new PushToken();
            var cacheManager = DependencyService.Get<ICacheManager>(DependencyFetchTarget.GlobalInstance);
            deviceToken.DeviceName = DependencyService.Get<IDeviceInfo>(DependencyFetchTarget.GlobalInstance).DeviceName();
            // The device id is the same UUIDAppKey value that SecurityManager sends as ComputerId.
            deviceToken.TeltaLorDeviceId = cacheManager.GetString("UUIDAppKey");

            // On platforms other than iOS and Android, DeviceType and DeviceToken stay unset.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    deviceToken.DeviceToken = cacheManager.GetString("DeviceTokenPropertyKey");
                    deviceToken.DeviceType = "iOS";
                    break;

                case Device.Android:
                    deviceToken.DeviceType = "Android";
                    var droidPushNotificaitonDroid = DependencyService.Get<IPushNotificationDroid>(DependencyFetchTarget.GlobalInstance);
                    // If no Android push service is registered, the token stays unset and the
                    // record is still posted without it.
                    if (droidPushNotificaitonDroid != null)
                    {
                        deviceToken.DeviceToken = droidPushNotificaitonDroid.GetToken();
                    }

                    break;
            }
            return deviceToken;
        }
    }
}
