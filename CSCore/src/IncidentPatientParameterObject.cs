/*
 * Parameter bundle that pairs an IncidentPatient with a selected-contact id. The id is nullable
 * and may be absent.
 */
using System;
using TeltaLor.Incidents.Models.ViewModels;

namespace CSCore
{
    public class IncidentPatientParameterObject
    {
        public IncidentPatientParameterObject()
        {
        }

        public Guid? SelectedContacted { get; set; }
        public IncidentPatient IncidentPatient { get; set; }
    }
}
