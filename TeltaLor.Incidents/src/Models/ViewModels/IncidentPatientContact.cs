/*
 * Contact attempt for an affected patient as returned by the service, with the contact's names and
 * type joined in; Result is one of the values the service validates on create and update.
 */
using NodaTime;
using System;

namespace TeltaLor.Incidents.Models.ViewModels
{
    public class IncidentPatientContact
    {
        public Guid Id { get; set; }
        public Guid IncidentPatientId { get; set; }
        public Guid ContactId { get; set; }
        public string DisplayName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Specialty { get; set; }
        public string ContactType { get; set; }
        public string Result { get; set; }
        public string Notes { get; set; }
        public LocalDateTime OccurredDateTime { get; set; }
        public bool IsDeleted { get; set; }

    }
}
