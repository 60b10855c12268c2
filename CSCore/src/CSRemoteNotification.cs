/*
 * Describes a remote notification as an action applied to an entity, identified by type and id,
 * with an optional string payload. The constants name the payload keys and the message kinds that
 * notifications can carry.
 */
using System;
namespace CSCore
{
   public class CSRemoteNotification
   {

      public const string EntityTypeKey = "EntityType";
      public const string EntityIdKey = "EntityId";
      public const string ActionKey = "Action";
      public const string DataKey = "Data";
      public const string MessageType = "Message";
      public const string TaskType = "Task";
      public const string NotificationType = "Notification";

      public CSRemoteNotification()
      {
      }

      public string Action
      {
         get;
         set;
      }

      public string EntityType
      {
         get;
         set;
      }

      public string EntityId
      {
         get;
         set;
      }

      public string Data
      {
         get;
         set;
      }
   }
}
