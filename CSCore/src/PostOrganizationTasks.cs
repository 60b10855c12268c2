/*
 * A new task definition posted together with its schedules. The constructor gives it a new GUID id
 * and an empty Schedules list, so schedules can be added without a null check. Dates are kept as
 * strings, in the same way as OrganizationTaskSchedule.
 */
using System;
using System.Collections.Generic;

namespace CSCore
{
   public class PostOrganizationTasks
   {
      public PostOrganizationTasks()
      {
         this.Id = Guid.NewGuid().ToString();
         this.Schedules = new List<OrganizationTaskSchedule>();
      }

      public string Id
      {
         get;
         set;
      }

      public string OrganizationId
      {
         get;
         set;
      }

      public string Title
      {
         get;
         set;
      }

      public string Description
      {
         get;
         set;
      }

      public string Details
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

      public bool IsPRN
      {
         get;
         set;
      }

      public bool IsOneTime
      {
         get;
         set;
      }

      public string LastCompletedDateTime
      {
         get;
         set;
      }

      public string LastCompletedUserId
      {
         get;
         set;
      }

      public string LastCompletedUser
      {
         get;
         set;
      }

      /// <summary>
      /// Holds OrganizationTaskSchedule objects, each of which carries its task's id in TaskId.
      /// </summary>
      public List<OrganizationTaskSchedule> Schedules
      {
         get;
         set;
      }
   }
}
