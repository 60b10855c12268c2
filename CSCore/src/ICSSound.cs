/*
 * Plays either an alarm or a notification sound. Neither method takes input or returns a result.
 */
namespace CSCore
{
    public interface ICSSound
    {
        void PlayAlarm();

        void PlayNotification();
    }
}
