/*
 * Holds one user notification as plain settable properties on ModelBase, with no logic of its own;
 * times that may be absent are nullable NodaTime Instants.
 */
using NodaTime;

namespace CSCore
{
   /// <summary>
   /// Notification shown to a user; acknowledging sends only AcknowledgeComment.
   /// </summary>
   public class UserNotification : ModelBase
   {
      public UserNotification()
      {
      }

      public string Message
      {
         get;
         set;
      }

      public string Priority
      {
         get;
         set;
      }

      public string FirstViewedById
      {
         get;
         set;
      }

      public string FirstViewedByName
      {
         get;
         set;
      }

      /// <summary>
      /// Acknowledged starts false and nothing here ties it to AcknowledgedByUserId,
      /// AcknowledgedByUserName or AcknowledgedDateTime, so they can disagree unless they are set
      /// together.
      /// </summary>
      public bool Acknowledged
      {
         get;
         set;
      }

      public string AcknowledgedByUserId
      {
         get;
         set;
      }

      public string AcknowledgedByUserName
      {
         get;
         set;
      }

      /// <summary>
      /// Instants are UTC points in time, unlike the local times used by tasks.
      /// </summary>
      public Instant? AcknowledgedDateTime
      {
         get;
         set;
      }

      /// <summary>
      /// Null means no expiry time is set.
      /// </summary>
      public Instant? AutoExpireDateTime
      {
         get;
         set;
      }

      /// <summary>
      /// Nullable, so an increment that was never set reads as null rather than zero.
      /// </summary>
      public int? Increment
      {
         get;
         set;
      }

      public Instant? LastIncrementDateTime
      {
         get;
         set;
      }

      public Instant? LastUpdatedDateTime
      {
         get;
         set;
      }

      public string AcknowledgeComment
      {
         get;
         set;
      }

      public Instant? RowTimeStamp
      {
         get;
         set;
      }
   }
}
