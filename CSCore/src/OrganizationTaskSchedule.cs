/*
 * A schedule for one task, where the constructor fills in every setting except the LastCompleted
 * fields. Each instance gets a new GUID id. It is marked floating and required each time, with a
 * repeat time of "09:00", 15 early minutes and 30 past-due minutes.
 */
using System;
namespace CSCore
{
   public class OrganizationTaskSchedule
   {
      public OrganizationTaskSchedule(string aTaskId)
      {
         this.Id = Guid.NewGuid().ToString();
         TaskId = aTaskId;
         Description = "Schedule created from mobile application";
         Title = "Mobile Schedule";
         RepeatCode = "QD";
         RepeatTimes = "09:00";
         MaxEarlyMinutes = 15;
         PastDueMinutes = 30;
         RequireEachTime = true;
         IsFloatingSchedule = true;
         // Start and end are the current local time and the same time one day later, formatted as
         // strings with DateTime.ToString(). Their text depends on the current culture.
         StartDateTime = DateTime.Now.ToString();
         EndDateTime = DateTime.Now.AddDays(1).ToString();
      }

      public string Id
      {
         get;
         set;
      }

      public string TaskId
      {
         get;
         set;
      }
      public string Description
      {
         get;
         set;
      }
      public string Title
      {
         get;
         set;
      }
      public string RepeatCode
      {
         get;
         set;
      }
      public string RepeatTimes
      {
         get;
         set;
      }
      public int MaxEarlyMinutes
      {
         get;
         set;
      }
      public int PastDueMinutes
      {
         get;
         set;
      }
      public bool RequireEachTime
      {
         get;
         set;
      }
      public bool IsFloatingSchedule
      {
         get;
         set;
      }
      public string StartDateTime
      {
         get;
         set;
      }
      public string EndDateTime
      {
         get;
         set;
      }
      public string LastCompletedDateTime
      {
         get;
         set;
      }
      public string LastCompledUserId
      {
         get;
         set;
      }

      public string LastCompletedUser
      {
         get;
         set;
      }
   }
}
