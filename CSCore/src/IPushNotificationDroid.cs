/*
 * Provides the Android push token as a string through one call.
 */
namespace CSCore
{
    public interface IPushNotificationDroid
    {
        string GetToken();
    }
}
