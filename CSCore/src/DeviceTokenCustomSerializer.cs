/*
 * Turns a PushToken into JSON for registration. Only the four device fields are copied into a
 * plain UserDeviceToken before serializing, so nothing else on the model reaches the payload.
 */
namespace CSCore
{
   public class DeviceTokenCustomSerializer : ICustomModelSerializer
   {
      public DeviceTokenCustomSerializer()
      {
      }

      /// <summary>
      /// Returns "" for null. Any model that is not a PushToken throws InvalidCastException at the
      /// cast.
      /// </summary>
      public string Serialize(ModelBase model)
      {
         string results = "";

         if (model != null)
         {
            results = CSJsonConvert.Serialize(new UserDeviceToken((PushToken)model));
         }
         return results;
      }

      /// <summary>
      /// Carries only the fields that are written to JSON. The parameterless constructor lets it be
      /// created empty.
      /// </summary>
      public class UserDeviceToken
      {
         public UserDeviceToken()
         {

         }

         public UserDeviceToken(PushToken aPushToken)
         {
            this.DeviceToken = aPushToken.DeviceToken;
            this.DeviceType = aPushToken.DeviceType;
            this.DeviceName = aPushToken.DeviceName;
            this.TeltaLorDeviceId = aPushToken.TeltaLorDeviceId;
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
}
