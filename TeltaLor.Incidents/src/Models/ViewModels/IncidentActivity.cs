/*
 * History entry for an incident, as listed in IncidentDetail.History; ActivityDateTime is a
 * NodaTime Instant, a point on the global timeline, unlike the incident's zone-less LocalDateTime
 * values.
 */
using NodaTime;
using System;

namespace TeltaLor.Incidents.Models.ViewModels
{
    public class IncidentActivity
    {
        public IncidentActivity()
        {

        }

        public Guid? Id { get; set; }
        public Guid IncidentId { get; set; }
        public Instant ActivityDateTime { get; set; }
        public string ActivityType { get; set; }
        public string Note { get; set; }
        public string FromStatus { get; set; }
        public string ToStatus { get; set; }

    }
}
