/*
 * Patient entry in an incident's detail: the link record, injuries, resident info, ER location
 * contact and people contacted, as listed by GetPatientsForIncident.
 */
using System.Collections.Generic;

namespace TeltaLor.Incidents.Models.ViewModels
{
    public class IncidentPatientDetail
    {
        public IncidentPatientDetail()
        {

        }

        public IncidentPatient Patient { get; set; }
        public System.Collections.Generic.IList<IncidentPatientInjury> Injuries { get; set; }
        public ResidentInfo ResidentInfo { get; set; }
        public IncidentContactPerson ERLocation { get; set; }
        public IEnumerable<IncidentPatientContact> PeopleContacted { get; set; }
    }
}
