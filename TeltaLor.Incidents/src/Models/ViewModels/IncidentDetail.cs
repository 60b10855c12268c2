/*
 * Aggregate returned by GetIncident: one Incident plus its action requests, history, notes,
 * patients, witnesses and medication errors.
 */
using System.Collections.Generic;

namespace TeltaLor.Incidents.Models.ViewModels
{
    public class IncidentDetail
    {
        /// <summary>
        /// The constructor leaves every list null, so code reading a detail built locally must
        /// check each collection before iterating.
        /// </summary>
        public IncidentDetail()
        {

        }

        public Incident Incident { get; set; }
        public System.Collections.Generic.IList<IncidentActionRequest> ActionRequests { get; set; }
        public System.Collections.Generic.IList<IncidentActivity> History { get; set; }
        public System.Collections.Generic.IList<IncidentNote> Notes { get; set; }
        public System.Collections.Generic.IList<IncidentPatientDetail> Patients { get; set; }
        public System.Collections.Generic.IList<IncidentWitness> Witnesses { get; set; }
        public System.Collections.Generic.IList<IncidentMedicationError> MedicationErrors { get; set; }
    }
}
