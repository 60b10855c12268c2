/*
 * Holds the fields sent when updating an existing task, identified by Id, including duration,
 * reminder and scheduled local time.
 */
using NodaTime;
using System;

namespace TeltaLor.PatientTasks.Models.Domain
{
    class PatientTaskPutModel
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int DurationMinutes { get; set; }
        public int  ReminderMinutes { get; set; }
        public LocalDateTime ScheduledDateTime { get; set; }

    }
}
