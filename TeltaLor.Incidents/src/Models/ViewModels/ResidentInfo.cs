/*
 * Resident summary shown with an incident patient: identity, room, clinical text fields,
 * assessment flag and reason, and photo URL.
 */
using NodaTime;
using System;
using TeltaLor.Incidents.Enumerations;

namespace TeltaLor.Incidents.Models.ViewModels
{
    public class ResidentInfo
    {
        public ResidentInfo()
        {

        }

        public Guid PatientId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// DateOfBirth and ArrivalDate are nullable LocalDate values, so either may be absent;
        /// FullName is a stored property of its own, not computed from FirstName and LastName.
        /// </summary>
        public LocalDate? DateOfBirth { get; set; }
        public Gender Gender { get; set; }
        public string Room { get; set; }
        public string Allergies { get; set; }
        public string Diagnoses { get; set; }
        public string Physician { get; set; }
        public Guid OrganizationId { get; set; }
        public bool AssessmentFlag { get; set; }
        public string AssessmentReason { get; set; }
        public LocalDate? ArrivalDate { get; set; }
        public string FullName { get; set; }
        public string PhotoUrl { get; set; }
    }
}
