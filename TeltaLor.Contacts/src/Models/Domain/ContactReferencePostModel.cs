/*
 * Body that CreateContactReference serializes to JSON and posts. OrganizationId and ContactId are
 * nullable while ReferenceId is not, and Duties may be left null.
 */
using System;
using System.Collections.Generic;

namespace TeltaLor.Contacts.Models.Domain
{
    public class ContactReferencePostModel
    {
        public Guid? OrganizationId { get; set; }
        public Guid? ContactId { get; set; }
        public Guid ReferenceId { get; set; }
        public string ReferenceType { get; set; }
        public string RelationshipType { get; set; }
        public bool IsPrimary { get; set; }
        public bool IsActive { get; set; }
        public bool DoNotContact { get; set; }

        public IEnumerable<ContactReferenceDutyPostModel> Duties { get; set; }
    }
}
