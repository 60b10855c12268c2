/*
 * A device registration model. DeviceTokenCustomSerializer copies its four fields into the JSON
 * body.
 */
namespace CSCore
{
   public class PushToken : ModelBase
   {
      public PushToken()
      {
      }

      public string DeviceToken
      {
         get;
         set;
      }
      public string DeviceType
      {
         get;
         set;
      }
      public string DeviceName
      {
         get;
         set;
      }

      public string TeltaLorDeviceId
      {
         get;
         set;
      }
   }
}
