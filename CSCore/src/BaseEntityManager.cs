using TeltaLor.Client;
using Xamarin.Forms;

namespace CSCore
{
   /// <summary>
   /// Base for managers that answer MessagingCenter requests; lifecycle hooks do nothing unless
   /// overridden.
   /// </summary>
   public abstract class BaseEntityManager
   {
      public BaseEntityManager()
      {
      }

      /// <summary>
      ///  called whenever the app is placed in foreground, or for iOS, started
      /// </summary>
      public virtual void OnStart()
      {
      }
      /// <summary>
      /// called whenever the app is sent to background
      /// </summary>
      public virtual void OnSleep()
      {
      }
      /// <summary>
      /// called when the app is brought back into foreground state on iOS only
      /// </summary>
      public virtual void OnResume()
      {
      }

      /// <summary>
      /// Play "success" sound if not playing silently.
      /// </summary>
      protected virtual void PlaySubmitSuccessfulSound()
      {
         // The sound is played on the main thread since managers call this from awaited background
         // work.
         Device.BeginInvokeOnMainThread(() =>
         {
            DependencyService.Get<ICSSound>().PlayNotification();
         });
      }
   }
}
