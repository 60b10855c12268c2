/*
 * Body that UpdateContactReference serializes and sends alongside the id in the query string.
 * Unlike the post model, every Guid here is non-nullable, and IsDeleted flags exist on both the
 * reference and each duty.
 */
using System;
using System.Collections.Generic;

namespace TeltaLor.Contacts.Models.Domain
{
    public class ContactReferencePutModel
    {
        public Guid Id { get; set; }
        public Guid ContactId { get; set; }
        public Guid OrganizationId { get; set; }
        public Guid ReferenceId { get; set; }
        public string ReferenceType { get; set; }
        public string RelationshipType { get; set; }
        public bool IsPrimary { get; set; }
        public bool IsActive { get; set; }
        public bool DoNotContact { get; set; }
        public bool IsDeleted { get; set; }
        public IEnumerable<ContactReferenceDutyPutModel> Duties { get; set; }
    }
}
