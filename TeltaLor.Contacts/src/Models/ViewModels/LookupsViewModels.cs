/*
 * List item types used by ContactLookupsViewModel. ContactTypeListItem and SpecialtyTypeListItem
 * inherit Id, Name and Description and each add one Guid: ContactCategoryId for contact types,
 * ContactTypeId for specialties.
 */
using TeltaLor.Contacts.Enumerations;
using System;

namespace TeltaLor.Contacts.Models.ViewModels
{
    public class ContactLookupTypeListItem
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public class ContactTypeListItem : ContactLookupTypeListItem
    {
        public Guid ContactCategoryId { get; set; }
    }

    public class SpecialtyTypeListItem : ContactLookupTypeListItem
    {
        public Guid ContactTypeId { get; set; }
    }
}
