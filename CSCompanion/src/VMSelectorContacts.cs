/*
 * Builds the contact selector's grouped list from flat contact view models, then reads the user's
 * picks back out of it. PrepareContactsForDisplay groups and sorts the contacts, then publishes
 * Contacts and clears or sets the no-data and refreshing flags through SetProperty.
 * GetSelectedContacts later flattens those same groups and keeps the rows marked selected.
 */
using System.Collections.Generic;
using System.Linq;
using TeltaLor.Contacts.Models.ViewModels;

namespace CSCompanion
{
    /// <summary>
    /// Contacts for the contact selector, grouped by category and sorted by display name.
    /// </summary>
    public class VMSelectorContacts : VMBase
    {
        bool _isRefreshing;
        bool _displayNoDataFound;
        IList<VMSelectorCategory> _contacts;

        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set { SetProperty(ref _isRefreshing, value); }
        }

        public bool DisplayNoDataFound
        {
            get { return _displayNoDataFound; }
            set { SetProperty(ref _displayNoDataFound, value); }
        }

        public IList<VMSelectorCategory> Contacts
        {
            get { return _contacts; }
            private set { SetProperty(ref _contacts, value); }
        }

        public void PrepareContactsForDisplay(List<ContactSelectorViewModel> contacts)
        {
            var categories = new List<VMSelectorCategory>();
            foreach (var contact in contacts ?? new List<ContactSelectorViewModel>())
            {
                // Grouping matches on the category name, not its id. The first contact seen with a
                // name fixes that group's id, and later contacts with the same name but another id
                // join that group.
                var category = categories.FirstOrDefault(c => c.Name == contact.ContactCategory);
                if (category == null)
                {
                    category = new VMSelectorCategory(contact.ContactCategoryId, contact.ContactCategory);
                    categories.Add(category);
                }
                category.Add(new VMSelectorContact(contact));
            }

            // Groups keep the order in which their names first appear; only the contacts inside
            // each group are sorted. For example, Bob (Staff), Cy (Family), Ann (Staff) gives
            // Staff: Ann, Bob, then Family: Cy.
            foreach (var category in categories)
            {
                category.Sort((a, b) => string.Compare(a.DisplayName, b.DisplayName, System.StringComparison.CurrentCulture));
            }

            Contacts = categories;
            DisplayNoDataFound = categories.Count == 0;
            IsRefreshing = false;
        }

        public List<VMSelectorContact> GetSelectedContacts()
        {
            // Before any preparation Contacts is null, and this returns an empty list.
            return (Contacts ?? new List<VMSelectorCategory>()).SelectMany(c => c).Where(c => c.IsSelected).ToList();
        }
    }
}
