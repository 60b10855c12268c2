/*
 * Serializes a UserNotification as an acknowledgement. Only its AcknowledgeComment goes into the
 * JSON, and a null model yields "".
 */
namespace CSCore
{
   public class UserNotificationCustomSerializer : ICustomModelSerializer
   {
      public UserNotificationCustomSerializer()
      {
      }

      public string Serialize(ModelBase sourceEntity)
      {
         string results = "";

         if (sourceEntity != null)
         {
            // A direct cast, so a model of any other type throws here.
            var notification = (UserNotification)sourceEntity;
            var ackntf = new AcknowledgeNotification(notification.AcknowledgeComment);
            results = CSJsonConvert.Serialize(ackntf);
         }
         return results;
      }
   }
}
