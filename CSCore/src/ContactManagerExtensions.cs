/*
 * Adds name-to-id and id-to-name lookups over the lookup lists held by a ContactsManager: contact
 * types, duties, specialties, specialty categories, relationship types and contact categories.
 * Each public extension picks one list from ContactLookupTypes and passes it to one of two shared
 * private helpers, so every list handles misses in the same way. A name lookup returns null, and
 * an id lookup returns an empty string, when the list is null or has no match.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TeltaLor.Contacts.Models.Domain;
using TeltaLor.Contacts.Models.ViewModels;

namespace CSCore
{
    public static class ContactManagerExtensions
    {
        public static Guid? GetContactTypeId(this ContactsManager cm, string name)
        {
            // Requires ContactLookupTypes itself to be non-null; the helpers guard only against a
            // null inner list.
            return GetTypeId(cm.ContactLookupTypes.ContactTypes, name);
        }

        public static string GetContactTypeName(this ContactsManager cm, Guid id)
        {
            return GetTypeName(cm.ContactLookupTypes.ContactTypes, id);
        }

        public static Guid? GetDutyTypeId(this ContactsManager cm, string name)
        {
            return GetTypeId(cm.ContactLookupTypes.Duties, name);
        }

        public static string GetDutyTypeName(this ContactsManager cm, Guid id)
        {
            return GetTypeName(cm.ContactLookupTypes.Duties, id);
        }

        public static Guid? GetSpecialtyTypeId(this ContactsManager cm, string name)
        {
            return GetTypeId(cm.ContactLookupTypes.Specialties, name);
        }

        public static string GetSpecialtyTypeName(this ContactsManager cm, Guid id)
        {
            return GetTypeName(cm.ContactLookupTypes.Specialties, id);
        }

        public static Guid? GetSpecialtyCategoryTypeId(this ContactsManager cm, string name)
        {
            return GetTypeId(cm.ContactLookupTypes.SpecialtyCategories, name);
        }

        public static string GetSpecialtyCategoryTypeName(this ContactsManager cm, Guid id)
        {
            return GetTypeName(cm.ContactLookupTypes.SpecialtyCategories, id);
        }

        public static Guid? GetRelationshipTypeId(this ContactsManager cm, string name)
        {
            return GetTypeId(cm.ContactLookupTypes.RelationshipTypes, name);
        }

        public static string GetRelationshipTypeName(this ContactsManager cm, Guid id)
        {
            return GetTypeName(cm.ContactLookupTypes.RelationshipTypes, id);
        }

        public static Guid? GetCategoryTypeId(this ContactsManager cm, string name)
        {
            return GetTypeId(cm.ContactLookupTypes.ContactCategories, name);
        }

        public static string GetCategoryTypeName(this ContactsManager cm, Guid id)
        {
            return GetTypeName(cm.ContactLookupTypes.ContactCategories, id);
        }

        /// <summary>
        /// Matching ignores case under the current culture, so "company" finds an entry named
        /// "Company"; when names repeat, the first one in enumeration order is used.
        /// </summary>
        private static Guid? GetTypeId(IEnumerable<ContactLookupTypeListItem> types, string name)
        {
            // Stays null for both a missing list and an unknown name, so callers cannot tell the
            // two apart.
            Guid? guid = null;
            if (types != null)
            {
                var lookupType = types.Where(t => t.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
                if (lookupType != null)
                {
                    guid = lookupType.Id;
                }
            }
            return guid;
        }

        /// <summary>
        /// Exact Guid match; when ids repeat, the first entry's name is returned.
        /// </summary>
        private static string GetTypeName(IEnumerable<ContactLookupTypeListItem> types, Guid id)
        {
            // An empty string rather than null is the "not found" result, so callers can use the
            // value without a null check.
            string name = "";
            if (types != null)
            {
                var lookupType = types.Where(t => t.Id == id).FirstOrDefault();
                if (lookupType != null)
                {
                    name = lookupType.Name;
                }
            }
            return name;
        }


    }
}
