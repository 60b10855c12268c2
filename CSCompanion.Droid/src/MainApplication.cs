/*
 * Android application class that registers itself for activity lifecycle callbacks. It keeps
 * CrossCurrentActivity pointing at the activity most recently created, started or resumed, so code
 * that uses CrossCurrentActivity can reach the current activity.
 */
using Android.App;
using Android.OS;
using Plugin.CurrentActivity;

namespace CSCompanion.Droid
{
    [Application(Debuggable = false)]
    public class MainApplication : Application, Application.IActivityLifecycleCallbacks
    {
        /// <summary>
        /// Xamarin.Android calls this handle-and-ownership constructor when it creates the managed
        /// peer for the Java application object.
        /// </summary>
        public MainApplication(System.IntPtr handle, Android.Runtime.JniHandleOwnership transer)
          : base(handle, transer)
        {

        }

        public override void OnCreate()
        {
            base.OnCreate();
            // Because registration happens here in OnCreate, the creation of the first activity is
            // already observed.
            RegisterActivityLifecycleCallbacks(this);
        }

        public override void OnTerminate()
        {
            base.OnTerminate();
            UnregisterActivityLifecycleCallbacks(this);
        }

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
            CrossCurrentActivity.Current.Activity = activity;
        }

        public void OnActivityDestroyed(Activity activity)
        {
        }

        public void OnActivityPaused(Activity activity)
        {
        }

        public void OnActivityResumed(Activity activity)
        {
            CrossCurrentActivity.Current.Activity = activity;
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }

        public void OnActivityStarted(Activity activity)
        {
            CrossCurrentActivity.Current.Activity = activity;
        }

        public void OnActivityStopped(Activity activity)
        {
        }
    }
}
