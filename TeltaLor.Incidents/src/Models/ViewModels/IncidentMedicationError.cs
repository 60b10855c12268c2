/*
 * Medication error recorded on an incident; TreatmentId is optional and ScheduledTime is kept as
 * free text, not a time type.
 */
using System;

namespace TeltaLor.Incidents.Models.ViewModels
{
    public class IncidentMedicationError
    {
        public IncidentMedicationError()
        {

        }

        public Guid? Id { get; set; }
        public Guid IncidentId { get; set; }
        public Guid? TreatmentId { get; set; }
        public string Description { get; set; }
        public string ScheduledTime { get; set; }
    }
}
