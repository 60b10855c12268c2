/*
 * Links an incident to one cause, carrying the cause's category and text;
 * Incident.DeterminedCauses holds a list of these.
 */
using System;

namespace TeltaLor.Incidents.Models.ViewModels
{
    public class IncidentDeterminedCause
    {
        public IncidentDeterminedCause()
        {

        }
        public Guid IncidentId { get; set; }
        public Guid IncidentDeterminedCauseId { get; set; }
        public Guid IncidentCauseId { get; set; }
        public string Category { get; set; }
        public string Cause { get; set; }
    }
}
