/*
 * Text note attached to an incident, with a free-text From field and nullable Id.
 */
using System;

namespace TeltaLor.Incidents.Models.ViewModels
{
    public class IncidentNote
    {
        public IncidentNote()
        {

        }

        public Guid? Id { get; set; }
        public Guid IncidentId { get; set; }
        public string From { get; set; }
        public string Note { get; set; }
    }
}
