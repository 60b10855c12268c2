/*
 * Makes a contact selectable in a picker list. Name and type fields read straight through to the
 * wrapped ContactSelectorViewModel, and the check state comes from VMSelectableItem.
 */
using System;
using Xamarin.Forms;
using TeltaLor.Contacts.Models.ViewModels;

namespace CSCompanion
{
    public class VMSelectorContact : VMSelectableItem
    {
        private ContactSelectorViewModel _contact;

        public VMSelectorContact(ContactSelectorViewModel contact)
        {
            _contact = contact;
        }

        public string DisplayName
        {
            get { return _contact.DisplayName; }
        }

        public string FirstName
        {
            get { return _contact.FirstName; }
        }

        public string LastName
        {
            get { return _contact.LastName; }
        }

        public string Type
        {
            get { return _contact.ContactType; }
        }

        /// <summary>
        /// Returns the wrapped contact object itself, so callers can pass on the chosen contact's
        /// model.
        /// </summary>
        public ContactSelectorViewModel Raw
        {
            get
            {
                return _contact;
            }
        }
    }
}
