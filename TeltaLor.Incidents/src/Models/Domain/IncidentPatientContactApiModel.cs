/*
 * Request body for creating or updating a patient contact; it carries no Id, so updates pass the
 * id separately in the query string.
 */
using System;
using NodaTime;

namespace TeltaLor.Incidents.Models.Domain
{
    public class IncidentPatientContactApiModel
    {
        public Guid IncidentPatientId { get; set; }
        public Guid IncidentId { get; set; }
        public Guid ContactId { get; set; }
        public string Result { get; set; }
        public string Notes { get; set; }
        public LocalDateTime OccurredDateTime { get; set; }
    }
}
