/*
 * Starts iOS push registration. Register returns nothing, so no token comes back from this call.
 */
namespace CSCore
{
    public interface IPushNotificationiOS
    {
       void Register();
    }
}
