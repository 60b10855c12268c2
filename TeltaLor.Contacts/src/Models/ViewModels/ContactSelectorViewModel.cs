/*
 * One row of the list GetSelectorContacts returns, read from the JSON response. It carries display
 * text (DisplayName, FirstName, LastName, Description), type and category as both id and name, and
 * nullable ids named for primary and billing entries. Every Guid here is nullable.
 */
using System;

namespace TeltaLor.Contacts.Models.ViewModels
{
    public class ContactSelectorViewModel
    {
        public Guid? Id { get; set; }
        public string ContactType { get; set; }
        public Guid? ContactTypeId { get; set; }
        public Guid? ContactCategoryId { get; set; }
        public string ContactCategory { get; set; }
        public Guid? PrimaryContactId { get; set; }
        public Guid? PrimaryAddressId { get; set; }
        public Guid? BillingAddressId { get; set; }
        public Guid? PrimaryPhoneId { get; set; }
        public Guid? PrimaryEmailId { get; set; }
        public bool IsShared { get; set; }
        public string DisplayName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Description { get; set; }
    }
}
