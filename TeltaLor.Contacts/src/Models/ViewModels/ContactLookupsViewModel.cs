/*
 * Result of GetContactsLookupTypes, holding every lookup list in one response. Categories,
 * relationships and duties use the plain item type, contact types and specialties use subclasses
 * with a parent id, and address, phone and email kinds arrive as enum values.
 */
using TeltaLor.Contacts.Enumerations;
using System.Collections.Generic;

namespace TeltaLor.Contacts.Models.ViewModels
{
    public class ContactLookupsViewModel
    {
        /// <summary>
        /// GetSelectorContacts scans this list for the entry whose Name is exactly Personal.
        /// </summary>
        public IEnumerable<ContactLookupTypeListItem> ContactCategories { get; set; }
        public IEnumerable<ContactTypeListItem> ContactTypes { get; set; }
        public IEnumerable<ContactLookupTypeListItem> SpecialtyCategories { get; set; }
        public IEnumerable<SpecialtyTypeListItem> Specialties { get; set; }
        public IEnumerable<ContactAddressType> AddressTypes { get; set; }
        public IEnumerable<ContactPhoneType> PhoneTypes { get; set; }
        public IEnumerable<ContactEmailType> EmailTypes { get; set; }
        public IEnumerable<ContactLookupTypeListItem> RelationshipTypes { get; set; }
        public IEnumerable<ContactLookupTypeListItem> Duties { get; set; }
    }
}
