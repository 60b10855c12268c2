/*
 * Describes one entry of an organization-wide task list, pairing a task's text, schedule,
 * completion state and PRN follow-up flag with its patient's id and name.
 */
using NodaTime;
using System;

namespace TeltaLor.PatientTasks.Models.ViewModels
{
    public class OrganizationPatientTask
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsPRNFollowup { get; set; }
        public bool IsComplete { get; set; }
        public string CompletedResults { get; set; }
        public Guid PatientId { get; set; }
        public Guid CartId { get; set; }
        /// <summary>
        /// This may be null, while CartId always holds a Guid.
        /// </summary>
        public Guid? AltCartId { get; set; }
        public LocalDateTime ScheduledDateTime { get; set; }
        public string PatientLastName { get; set; }
        public string PatientFirstName { get; set; }
    }
}
