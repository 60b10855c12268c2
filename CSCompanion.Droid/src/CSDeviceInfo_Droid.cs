/*
 * Gives shared code, through the Xamarin.Forms dependency service, the device codename, the OS
 * name and release, the app version and the lock-screen state, each read fresh from the platform
 * on every call.
 */
using CSCore;
using Android.OS;
using Android.App;
using Android.Content;
using Java.Lang;
using Android.Telephony;
using Android.Provider;

[assembly: Xamarin.Forms.Dependency(typeof(CSCompanion.Droid.CSDeviceInfo_Droid))]

namespace CSCompanion.Droid
{
	public class CSDeviceInfo_Droid : IDeviceInfo
    {
        public CSDeviceInfo_Droid()
        {
        }

        public string DeviceName()
        {
            // Build.Device is the hardware design codename, not the name the user gave the device.
            return Build.Device;
        }

        public string SystemName()
        {
            return "Android";
        }

        public string SystemVersion()
        {
            // Release is the user-visible version string such as "9", not the API level.
            return Build.VERSION.Release;
        }

        public string AppVersion()
        {
            // Flags of 0 request no extra package details; VersionName comes from the manifest's
            // versionName.
            return Application.Context.PackageManager.GetPackageInfo(Application.Context.PackageName, 0).VersionName;
        }

        /// <summary>
        /// Reports whether a secure lock screen is set. Below API 19 this always returns false.
        /// </summary>
        public bool IsPasscodeSet()
        {
            bool isPasscodeSet = false;
            KeyguardManager _keyguard = (KeyguardManager)Application.Context.GetSystemService(Context.KeyguardService);

            // APIs 19 to 22 check IsKeyguardSecure. API 23 and above use IsDeviceSecure, which
            // does not exist before API 23.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat && Build.VERSION.SdkInt <= BuildVersionCodes.LollipopMr1 && _keyguard.IsKeyguardSecure)
            {
                isPasscodeSet = true;
            }
            else if (Build.VERSION.SdkInt >= BuildVersionCodes.M && _keyguard.IsDeviceSecure)
            {
                isPasscodeSet = true;
            }

            return isPasscodeSet;
        }

    }
}
