/*
 * Describes a patient task as the server returns it and as create, update and complete calls
 * accept it, including scheduling, completion results and who acted.
 */
using NodaTime;
using System;

namespace TeltaLor.PatientTasks.Models.ViewModels
{
    public class PatientTask
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int ReminderMinutes { get; set; }
        public LocalDateTime ScheduledDateTime { get; set; }
        /// <summary>
        /// A struct, so it has a value even before completion; rely on IsComplete.
        /// </summary>
        public LocalDateTime CompletedDateTime { get; set; }
        public string CompletedResults { get; set; }
        public Guid LastModifiedUserId { get; set; }
        public Guid CompletedByContactGUID { get; set; }
        public bool IsPRNFollowup { get; set; }
        public bool IsComplete { get; set; }
        public string CompletedBy { get; set; }
        public string ScheduledBy { get; set; }
    }
}
