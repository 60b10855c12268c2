/*
 * Serves as the Android launcher activity that hosts the Xamarin.Forms App and passes platform
 * events into it. OnCreate sets the Forms layout resources, installs a server certificate
 * validation callback and starts Forms. On API 23 and later it then asks for camera and internet
 * permissions. When Google Play Services are present, it also registers a notification channel.
 * Results reach shared code only through MessagingCenter: a Play Services failure text, a parsed
 * remote notification from a new intent, or an InternalException when parsing fails.
 */
using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Gms.Common;
using CSCore;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace CSCompanion.Droid
{
    [Activity(Label = "TeltaLor", Icon = "@drawable/icon", Theme = "@style/TeltaLorTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : FormsAppCompatActivity
    {
		/// <summary>
		/// Assigned at the start of every OnCreate, so it holds the most recently created instance
		/// and stays null until the first one.
		/// </summary>
		internal static MainActivity GlobalActivity;

		/// <summary>
		/// CreateNotificationChannel uses this id for its channel; it is internal so notifications
		/// posted elsewhere can target the same channel.
		/// </summary>
		internal static readonly string NOTIFICATION_CHANNEL_ID = "teltalor_companion_notification_channel";
		internal static readonly int NOTIFICATION_ID = 100;

		private const string _ALERT_TITLE = "Teltalor Companion";
		private const string _ALERT_CAMERA_MESSAGE = "This application needs access to the camera to take resident photos";
		private const string _ALERT_INTERNET_MESSAGE = "This application needs access to the internet to access the TeltaLor Server";
		private const string _ACCESS_DENIED = "Permission denied to access camera";
		const int ID_REQUEST_CAMERA = 0;
		const int ID_REQUEST_INTERNET = 1;
		/// <summary>
		/// All three are requested together under ID_REQUEST_CAMERA. RequestCameraPermission checks
		/// only Camera, so the storage permissions are asked for only when the camera permission is
		/// missing.
		/// </summary>
		readonly string[] CameraPermissions =
		{
			Android.Manifest.Permission.ReadExternalStorage,
			Android.Manifest.Permission.WriteExternalStorage,
			Android.Manifest.Permission.Camera
		};
		readonly string[] IntenetPermissions =
		{
			Android.Manifest.Permission.Internet
		};

		protected override void OnCreate(Bundle savedInstanceState)
        {
			
			GlobalActivity = this;

			// These must be set before base.OnCreate, which inflates the tab and toolbar layouts
			// from them.
			TabLayoutResource = Resource.Layout.Tabbar;
			ToolbarResource = Resource.Layout.Toolbar;
            base.OnCreate(savedInstanceState);
			// The handler returns true only when SslPolicyErrors is None, so a certificate with a
			// name mismatch or a broken chain makes the connection fail. Because it uses +=,
			// another handler is added each time OnCreate runs.
			System.Net.ServicePointManager.ServerCertificateValidationCallback += (sender, cert, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
			// Forms.Init has to run before LoadApplication builds the shared App.
			Forms.Init(this, savedInstanceState);
			LoadApplication(new App());

			// Runtime permission requests exist only from API 23 (M); on older versions
			// permissions are granted at install time.
			if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.M)
			{
				RequestCameraPermission();
				RequestInternetPermission();

			}

			/// Make sure we can receive notifications!
			if (IsGooglePlayServicesAvailable())
			{
				CreateNotificationChannel();
			}

		}

		private Boolean IsGooglePlayServicesAvailable()
		{

			Boolean playServicesAvailable = false;
			int resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(Android.App.Application.Context);
			if (resultCode != ConnectionResult.Success)
			{
				string status = "";
				string additional = "";

				if (GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
				{
					// For a user-resolvable code the final text becomes "Google Play Services are
					// not available on this device, please download, Extra Help: " followed by the
					// library's error string; otherwise the suffix is left off.
					status = $@", Extra Help: {GoogleApiAvailability.Instance.GetErrorString(resultCode)}";
				}

				additional = "Google Play Services are not available on this device, please download";
				if (status.Length > 0)
				{
					additional += status;
				}
				// Subscribers to FailedToRegisterPushNotificationToken get the text; the method
				// then returns false, so OnCreate creates no notification channel.
				MessagingCenter.Send<PushToken, string>(new PushToken(), "FailedToRegisterPushNotificationToken", additional);
			} else
			{
				playServicesAvailable = true;
			}

			return playServicesAvailable;
		}

		private void CreateNotificationChannel()
		{
			if (Android.OS.Build.VERSION.SdkInt < BuildVersionCodes.O)
			{
				// Notification channels are new in API 26 (and not a part of the support lib!)
				return;
			}

			var channel = new NotificationChannel(NOTIFICATION_CHANNEL_ID, "Caresuit Companion Notifications", NotificationImportance.Default)
			{
				Description = "Firebase Cloud Messages appear in this channel"
			};

			var notificationManager = (NotificationManager)GetSystemService(Android.Content.Context.NotificationService);
			notificationManager.CreateNotificationChannel(channel);

		}

		protected override void OnNewIntent(Intent intent)
		{
			base.OnNewIntent(intent);
			// A missing or empty extra means the intent carries no notification and is ignored.
			String notificationPayload = intent.GetStringExtra("GoogleNotificationPayload");
			if (notificationPayload != null && notificationPayload.Length > 0)
			{
				// Malformed JSON is not rethrown: only its message is wrapped in a CSException and
				// broadcast, and the activity carries on.
				try
				{
					CSRemoteNotification notification = Newtonsoft.Json.JsonConvert.DeserializeObject<CSRemoteNotification>(notificationPayload);
					MessagingCenter.Send<PushToken, CSRemoteNotification>(new PushToken(), "ReceivedRemoteNotification", notification);
				} catch (Exception e)
				{
					CSException err = new CSException(e.Message);
					MessagingCenter.Send(new DefaultMessagingCenterSender(), "InternalException", err);
				}
			}
		}

		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

		void RequestCameraPermission()
		{
			if (CheckSelfPermission(Android.Manifest.Permission.Camera) != Permission.Granted)
			{
				// When a rationale is due, the request is deferred until the user taps Ok; closing
				// the dialog any other way sends no request.
				if (ShouldShowRequestPermissionRationale(Android.Manifest.Permission.Camera))
				{
					AlertDialog alert = new AlertDialog.Builder(this).Create();
					alert.SetTitle(_ALERT_TITLE);
					alert.SetMessage(_ALERT_CAMERA_MESSAGE);
					alert.SetButton((int)DialogButtonType.Positive, "Ok", (o, args) =>
					{
						RequestPermissions(CameraPermissions, ID_REQUEST_CAMERA);
					});
					alert.Show();
				}
				else
				{
					RequestPermissions(CameraPermissions, ID_REQUEST_CAMERA);
				}
			}
		}
		/// <summary>
		/// Mirrors RequestCameraPermission for the single Internet permission under
		/// ID_REQUEST_INTERNET.
		/// </summary>
		void RequestInternetPermission()
		{
			if (CheckSelfPermission(Android.Manifest.Permission.Internet) != Permission.Granted)
			{
				if (ShouldShowRequestPermissionRationale(Android.Manifest.Permission.Internet))
				{
					AlertDialog alert = new AlertDialog.Builder(this).Create();
					alert.SetTitle(_ALERT_TITLE);
					alert.SetMessage(_ALERT_INTERNET_MESSAGE);
					alert.SetButton((int)DialogButtonType.Positive, "Ok", (o, args) =>
					{
						RequestPermissions(IntenetPermissions, ID_REQUEST_INTERNET);
					});
					alert.Show();
				}
				else
				{
					RequestPermissions(IntenetPermissions, ID_REQUEST_INTERNET);
				}
			}
		}

		/// <summary>
		/// Returns false on a null or empty name or array. Otherwise it matches requested names
		/// ignoring case under the current culture and reads the grant at the same index, so the
		/// last match wins. Example: Camera within [ReadExternalStorage, WriteExternalStorage,
		/// Camera] with results [Granted, Granted, Denied] gives false.
		/// </summary>
		bool RequestedPermissionGranted(string whichPermission, string[] theRequestedPermissions, Android.Content.PM.Permission[] theResults)
		{
			bool result = false;
			if (!string.IsNullOrEmpty(whichPermission) && theRequestedPermissions != null && theRequestedPermissions.Length > 0 &&
				theResults != null && theResults.Length > 0)
			{
				for (int i = 0; i < theRequestedPermissions.Length; i++)
				{
					if (theRequestedPermissions[i].Equals(whichPermission, StringComparison.CurrentCultureIgnoreCase))
					{
						result = theResults[i] == Android.Content.PM.Permission.Granted;
					}
				}
			}
			return result;
		}

		public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
		{
			// The codes match those passed to RequestPermissions; any other code falls to the
			// default case and is ignored.
			switch (requestCode)
			{
				case ID_REQUEST_CAMERA:
					RequestedPermissionGranted(Android.Manifest.Permission.Camera, permissions, grantResults);
					break;
				case ID_REQUEST_INTERNET:
					RequestedPermissionGranted(Android.Manifest.Permission.Internet, permissions, grantResults);
					break;
				default:
					break;
			}
		}

	}
}
