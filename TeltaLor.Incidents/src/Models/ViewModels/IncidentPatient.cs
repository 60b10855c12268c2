/*
 * Links one patient to an incident with treatment and contact details; it is the payload for
 * adding or updating an affected patient.
 */
using NodaTime;
using System;

namespace TeltaLor.Incidents.Models.ViewModels
{
    public class IncidentPatient
    {
        public IncidentPatient()
        {

        }

        public Guid? Id { get; set; }
        public Guid IncidentId { get; set; }
        public Guid PatientId { get; set; }
        public string Treatment { get; set; }
        public string PartiesContacted { get; set; }
        public string AbuseNotes { get; set; }
        /// <summary>
        /// These flags are nullable, so each has three states: true, false, or null when unset.
        /// </summary>
        public bool? VisitedEmergencyRoom { get; set; }
        public bool? NoTreatment { get; set; }
        public bool? NoPartiesContacted { get; set; }
        public bool? NoInjuries { get; set; }
        public string NoPartiesContactedReason { get; set; }
        public Guid? LocationContactReferenceId { get; set; }
        public LocalDateTime? DepartureTime { get; set; }
    }
}
