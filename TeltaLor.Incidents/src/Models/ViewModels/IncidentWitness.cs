/*
 * Witness name and statement for an incident; StatementDate is a nullable date with no time part.
 */
using NodaTime;
using System;

namespace TeltaLor.Incidents.Models.ViewModels
{
    public class IncidentWitness
    {
        public IncidentWitness()
        {

        }

        public Guid? Id { get; set; }
        public Guid IncidentId { get; set; }
        public string Witness { get; set; }
        public string Statement { get; set; }
        public LocalDate? StatementDate { get; set; }
    }
}
