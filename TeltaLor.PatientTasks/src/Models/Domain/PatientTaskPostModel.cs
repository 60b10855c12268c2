/*
 * Holds the fields sent when creating a task: owning patient, an optional PatientAppoontmentId,
 * text, reminder minutes and scheduled local time.
 */
using NodaTime;
using System;

namespace TeltaLor.PatientTasks.Models.Domain
{
    class PatientTaskPostModel
    {
        public Guid PatientId { get; set; }
        public Guid? PatientAppoontmentId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int ReminderMinutes { get; set; }
        public LocalDateTime ScheduledDateTime { get; set; }
    }
}
