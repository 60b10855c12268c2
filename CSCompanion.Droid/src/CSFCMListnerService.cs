/*
 * Receives Firebase Cloud Messaging data messages and turns each one into a local notification
 * that opens MainActivity. It reads the title, the body and a payload string from the message
 * data. The notification's tap intent carries the payload as an extra for MainActivity to read.
 */
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Firebase.Messaging;

namespace CSCompanion.Droid
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class CSFCMListnerService : FirebaseMessagingService
    {
        public CSFCMListnerService() { }

        public override void OnMessageReceived(RemoteMessage message)
        {
            // The indexer throws if any of these keys is absent, so senders must always include
            // teltalor, title and body.
            var payload = message.Data["teltalor"];
            string msg_title = message.Data["title"];
            string msg_body = message.Data["body"];

            SendNotification(msg_title, msg_body, payload);
        }

        void SendNotification(string title, string body, string payload)
        {
            var intent = new Intent(this, typeof(MainActivity));

            // With SingleTop, a MainActivity already on top receives this intent instead of a new
            // instance being stacked over it.
            intent.AddFlags(ActivityFlags.SingleTop);
            intent.PutExtra("GoogleNotificationPayload", payload);

            // OneShot lets this pending intent fire for a single tap only.
            var pendingIntent = PendingIntent.GetActivity(this, MainActivity.NOTIFICATION_ID, intent, PendingIntentFlags.OneShot);
            // On Android 8 and later, the notification appears only if a channel with this ID has
            // been registered.
            var notificationBuilder = new NotificationCompat.Builder(this, MainActivity.NOTIFICATION_CHANNEL_ID)
                                          .SetSmallIcon(Resource.Drawable.push_notification_icn)
                                          .SetContentTitle(title)
                                          .SetContentText(body)
                                          .SetAutoCancel(true)
                                          .SetSound(RingtoneManager.GetDefaultUri(RingtoneType.Notification))
                                          .SetContentIntent(pendingIntent);
            var notificationManager = NotificationManagerCompat.From(this);
            // Every message reuses the same NOTIFICATION_ID, so a new notification replaces the
            // previous one instead of stacking.
            notificationManager.Notify(MainActivity.NOTIFICATION_ID, notificationBuilder.Build());
        }
    }
}
