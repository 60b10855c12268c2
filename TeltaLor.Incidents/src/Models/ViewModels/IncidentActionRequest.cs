/*
 * Plain data model for an incident action request: a request type and message assigned to a Guid,
 * with its own nullable Id.
 */
using System;

namespace TeltaLor.Incidents.Models.ViewModels
{
    public class IncidentActionRequest
    {
        public IncidentActionRequest()
        {

        }

        public Guid? Id { get; set; }
        public Guid IncidentId { get; set; }
        public string RequestType { get; set; }
        public Guid AssignedTo { get; set; }
        public string Message { get; set; }
    }
}
