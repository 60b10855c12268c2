/*
 * Internal JSON body for the selector query. PersonalCategoryId is filled only when a category
 * named Personal is found; otherwise IncludePersonalContacts is set false before sending.
 */
using System;
using System.Collections.Generic;

namespace TeltaLor.Contacts.Models.Domain
{
    internal class ContactsQueryOptions
    {
        public Guid? ReferenceId { get; set; }
        public string ReferenceType { get; set; }
        public bool IncludePersonalContacts { get; set; }
        public Guid? PersonalCategoryId { get; set; }
        public List<Guid> Categories { get; set; }
        public bool RestrictToReference { get; set; }
        public bool ExcludeExistingReferences { get; set; }
    }
}
