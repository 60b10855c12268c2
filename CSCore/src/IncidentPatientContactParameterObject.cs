/*
 * Parameter bundle that pairs an incident patient contact id with its API model, so both travel as
 * one object.
 */
using System;
using TeltaLor.Incidents.Models.Domain;

namespace CSCore
{
    public class IncidentPatientContactParameterObject
    {
        public IncidentPatientContactParameterObject()
        {
        }

        public Guid IncidentPatientContactId { get; set; }
        public IncidentPatientContactApiModel ApiModel { get; set; }
    }
}
