/*
 * Holds the fields sent to the server when a task is marked complete, including its results and
 * completion time.
 */
using NodaTime;
using System;

namespace TeltaLor.PatientTasks.Models.Domain
{
    public class PatientTaskCompleteModel
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string CompleteResults { get; set; }
        public LocalDateTime CompletedDateTime { get; set; }
    }
}
