/*
 * Caller-facing filter for GetSelectorContacts, copied field by field into the internal
 * ContactsQueryOptions; NonPersonalCategoryIds becomes Categories and the two reference flags are
 * renamed.
 */
using System;
using System.Collections.Generic;

namespace TeltaLor.Contacts.Models.Domain
{
    public class ContactSelectorOptions
    {
        public Guid? ReferenceId { get; set; }
        public string ReferenceType { get; set; }
        public bool IncludePersonalContacts { get; set; }
        public List<Guid> NonPersonalCategoryIds { get; set; }
        public bool RestrictToOnlyExitingReferencedContacts { get; set; }

        public bool ExcludeExistingReferencedContacts { get; set; }
    }
}
