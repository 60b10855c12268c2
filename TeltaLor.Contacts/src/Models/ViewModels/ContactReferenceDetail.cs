/*
 * Reference record returned by the get, create and update calls. Here Id, OrganizationId and
 * ReferenceId are nullable and ContactId is not, unlike the post model, where ContactId is
 * nullable and ReferenceId is not.
 */
using System;
using System.Collections.Generic;

namespace TeltaLor.Contacts.Models.ViewModels
{
    public class ContactReferenceDetail
    {
        public Guid? Id { get; set; }
        public Guid? OrganizationId { get; set; }
        public Guid? ReferenceId { get; set; }
        public Guid ContactId { get; set; }
        public string ReferenceType { get; set; }
        public string RelationshipType { get; set; }
        public bool IsPrimary { get; set; }
        public bool IsActive { get; set; }
        public bool DoNotContact { get; set; }
        public bool IsDeleted { get; set; }

        public IEnumerable<ContactReferenceDutyDetail> Duties { get; set; }

    }
}
