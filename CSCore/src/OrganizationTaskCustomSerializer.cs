/*
 * Picks the JSON body for a task from its Action value. Assign sends the id and the assignee.
 * Close sends a completed record with data, note and early/late reason. CloseIncomplete sends a
 * not-completed record with the exception text. A null model, or any other action, yields "".
 */
using System;
namespace CSCore
{
   public class OrganizationTaskCustomSerializer : ICustomModelSerializer
   {
      public OrganizationTaskCustomSerializer()
      {
      }

      public string Serialize(ModelBase model)
      {
         string results = "";

         if (model != null)
         {
            // A direct cast, so a model that is not an OrganizationTask throws here.
            var task = (OrganizationTask)model;
            if (model.Action == (int)OrganizationTaskAction.Assign)
            {
               AssignTaskInstance instance = new AssignTaskInstance();
               instance.Id = task.Id;
               instance.AssignedToId = task.AssignedUserId;
               results = CSJsonConvert.Serialize(instance);
            }
            else if (model.Action == (int)OrganizationTaskAction.Close)
            {
               var instance = new CloseTaskInstance();
               instance.Id = task.Id;
               instance.IsCompleted = true;
               instance.EarlyLateReason = task.EarlyLateReason;
               // A missing Data value is sent as "Unknown" rather than null. A Close task with
               // Data == null therefore serializes with Data set to "Unknown".
               instance.Data = (task.Data != null) ? task.Data : "Unknown";
               instance.Note = task.Note;
               results = CSJsonConvert.Serialize(instance);
            }
            else if (model.Action == (int)OrganizationTaskAction.CloseIncomplete)
            {
               var instance = new CloseTaskInstance();
               instance.Id = task.Id;
               instance.IsCompleted = false;
               // Only the id, the completion flag and the exception are set. Note, EarlyLateReason
               // and Data stay null in this payload.
               instance.Exception = task.Exception;
               results = CSJsonConvert.Serialize(instance);
            }
         }
         return results;
      }
   }

/// <summary>
/// The body for an assignment: the task id and the user it is assigned to.
/// </summary>
public class AssignTaskInstance
   {
      public AssignTaskInstance()
      {
      }

      public string Id { get; set; }
      public string AssignedToId { get; set; }
   }

  /// <summary>
  /// The body for closing a task. The same type serves complete and incomplete closes, with
  /// IsCompleted telling them apart.
  /// </summary>
  public class CloseTaskInstance
   {
      public CloseTaskInstance()
      {
      }

      public string Id { get; set; }

      public bool IsCompleted { get; set; }

      public string Note { get; set; }

      public string Exception { get; set; }

      public string EarlyLateReason { get; set; }

      public string Data { get; set; }
   }
}
