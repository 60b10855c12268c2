/*
 * Duty entry sent inside a new contact reference; only ContactDutyId is non-nullable.
 */
using System;

namespace TeltaLor.Contacts.Models.Domain
{
    public class ContactReferenceDutyPostModel
    {
        public Guid? Id { get; set; }
        public Guid ContactDutyId { get; set; }
        public Guid? ContactReferenceId { get; set; }
    }
}
