/*
 * Holds a single comment string that is serialized as the acknowledgement payload for a user
 * notification.
 */
namespace CSCore
{
   public class AcknowledgeNotification
   {
      public AcknowledgeNotification(string aComment)
      {
         Comment = aComment;
      }

      public string Comment
      {
         get;
         set;
      }
   }
}
