/*
 * Duty entry sent inside a reference update, carrying IsDeleted instead of ContactReferenceId.
 */
using System;

namespace TeltaLor.Contacts.Models.Domain
{
    public class ContactReferenceDutyPutModel
    {
        public Guid? Id { get; set; }
        public Guid ContactDutyId { get; set; }
        public bool IsDeleted { get; set; }
    }
}
