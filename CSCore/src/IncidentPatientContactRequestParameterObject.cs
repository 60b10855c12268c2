/*
 * Parameter bundle holding an incident id together with an incident patient id.
 */
using System;
namespace CSCore
{
    public class IncidentPatientContactRequestParameterObject
    {
        public IncidentPatientContactRequestParameterObject()
        {
        }

        public Guid IncidentId { get; set; }
        public Guid IncidentPatientId { get; set; }
    }
}
