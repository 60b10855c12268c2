/*
 * Plays the device's default notification or alarm sound for shared code through the ICSSound
 * dependency service. Each call looks up the current default sound URI and starts a new Ringtone,
 * which is not kept anywhere, so it cannot be stopped later.
 */
using Android.Media;
using Android.App;
using Android.OS;
using Android.Net;

[assembly: Xamarin.Forms.Dependency(typeof(CSCompanion.Droid.CSSound_Droid))]

namespace CSCompanion.Droid
{
	public class CSSound_Droid : CSCore.ICSSound
	{

        public CSSound_Droid()
        {
        }

        public void PlayNotification()
        {
            Android.Net.Uri notification = RingtoneManager.GetDefaultUri(RingtoneType.Notification);
            Ringtone r = RingtoneManager.GetRingtone(Application.Context, notification);
            r.Play();
        }

        public void PlayAlarm()
        {
            Android.Net.Uri alarm = RingtoneManager.GetDefaultUri(RingtoneType.Alarm);
            Ringtone r = RingtoneManager.GetRingtone(Application.Context, alarm);
            r.Play();
        }

    }
}
