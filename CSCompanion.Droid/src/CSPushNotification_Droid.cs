/*
 * Hands the Firebase instance-ID token to shared code. RegistrationIntentService, a service
 * registered for the instance-ID event, publishes each refreshed token on MessagingCenter.
 * CSPushNotification_Droid lets callers read the current token on demand.
 */
using System;
using CSCore;
using Firebase.Iid;
using Android.App;
using Android.Content;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(CSCompanion.Droid.CSPushNotification_Droid))]

namespace CSCompanion.Droid
{
    [Service, IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class RegistrationIntentService : FirebaseInstanceIdService
    {
        // This method will be called when app first start and then every time when the Firebase renew its token
        public override void OnTokenRefresh()
        {
            try
            {
                // Subscribers receive the token as the argument of the
                // "ReceivedPushNotificationToken" message. If this fails, a text message is sent
                // under "FailedToRegisterPushNotificationToken" instead.
                MessagingCenter.Send(new PushToken(), "ReceivedPushNotificationToken", FirebaseInstanceId.Instance.Token);
            }
            catch (Exception ex)
            {
                var errorMessage = string.Format("Failed to register for notifications, {0}", ex.Message);
                MessagingCenter.Send(new PushToken(), "FailedToRegisterPushNotificationToken", errorMessage);
            }
        }
    }

    public class CSPushNotification_Droid : IPushNotificationDroid
    {

        public string GetToken()
        {
            return FirebaseInstanceId.Instance.Token;
        }

    }
}
