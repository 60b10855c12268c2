using TeltaLor.Contacts.Models.Domain;
using TeltaLor.Contacts.Models.ViewModels;
using TeltaLor.Contacts;
using TeltaLor.Client;
using TeltaLor.Contacts.Extensions;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;

namespace CSCore
{
    /// <summary>
    /// Handles contact lookups and selector contact requests that screens send through
    /// MessagingCenter; results and failures go back as messages rather than return values.
    /// </summary>
    public class ContactsManager : BaseEntityManager
    {
        /// <summary>
        /// Stays null until a RequestContactLookupTypes message completes successfully, and a
        /// failed request leaves any earlier value in place.
        /// </summary>
        private ContactLookupsViewModel _lookupTypes;

        public ContactsManager()
        {
            InitializeMessageCenterSubscriptions();
        }

        /// <summary>
        /// Null until the lookup request has completed, so the extension helpers in
        /// ContactManagerExtensions throw if called earlier.
        /// </summary>
        public ContactLookupsViewModel ContactLookupTypes
        {
            get { return _lookupTypes; }

        }

        /// <summary>
        /// Returns a ContactSelectorOptions object that maps to a ContactSelectorOptions object in the ContactsController on the server.
        /// This default options object will return personal contacts and the following non-personal contact categories: Company, Care Provider. 
        /// This method can be enhanced to accept some options to tweak the return values. For now that is not necessary.
        /// NOTE: This method requires the request for ContactLookup objects are processed first!
        /// </summary>
        public ContactSelectorOptions GetDefaultSelectorOptions(Guid referenceId, string referenceType = "Patient")
        {
            var options = new ContactSelectorOptions { IncludePersonalContacts = true, ReferenceType = referenceType, ReferenceId = referenceId };
            options.NonPersonalCategoryIds = new List<Guid>();

            // If lookups are not loaded yet, or a category name is missing, the options are still
            // returned with an empty category list instead of failing.
            if (_lookupTypes != null && _lookupTypes.ContactCategories.Count() > 0)
            {
                var cat = _lookupTypes.ContactCategories.ToList();

                // Category names are matched exactly and case-sensitively, so a renamed category
                // on the server drops out of the selector silently.
                var company = cat.Where(c => c.Name == "Company").FirstOrDefault();
                if (company != null)
                {
                    options.NonPersonalCategoryIds.Add(company.Id);
                }

                var caregiver = cat.Where(c => c.Name == "Care Provider").FirstOrDefault(); 
                if (caregiver != null)
                {
                    options.NonPersonalCategoryIds.Add(caregiver.Id);
                }
            }
            return options;
        }

        /// <summary>
        /// Returns a ContactSelectorOptions object that maps to a ContactSelectorOptions object in the ContactsController on the server.
        /// This options object will return only non-personal contacts and the following non-personal contact categories: Company. 
        /// This method can be enhanced to accept some options to tweak the return values. For now that is not necessary.
        /// NOTE: This method requires the request for ContactLookup objects are processed first!
        /// </summary>
        public ContactSelectorOptions GetTreatmentLocationSelectorOptions()
        {
            // The reference fields are cleared because treatment locations are not tied to a
            // patient or any other referenced entity.
            var options = new ContactSelectorOptions { IncludePersonalContacts = false, ExcludeExistingReferencedContacts = false, RestrictToOnlyExitingReferencedContacts = false, ReferenceId = null, ReferenceType = null };
            options.NonPersonalCategoryIds = new List<Guid>();

            if (_lookupTypes != null && _lookupTypes.ContactCategories.Count() > 0)
            {
                var cat = _lookupTypes.ContactCategories.ToList();

                var company = cat.Where(c => c.Name == "Company").FirstOrDefault();
                if (company != null)
                {
                    options.NonPersonalCategoryIds.Add(company.Id);
                }
            }
            return options;
        }

        /// <summary>
        /// Get ContactLookup objects from the TeltaLor server. 
        /// </summary>
        private async Task GetContactLookupTypes()
        {
            try
            {   
                var contactService = await GetContactService();
                // A failed request leaves _lookupTypes unchanged, so the selector option methods
                // may still run against stale or null lookups.
                _lookupTypes = await contactService.GetContactsLookupTypes();
            }
            catch(Exception e)
            {
                CSException ex = new CSException("GetContactLookupTypes", e);
                // Failures are reported only through the InternalException message; callers
                // awaiting this task never see the exception.
                MessagingCenter.Send(this, "InternalException", ex);
            }
            
        }

        /// <summary>
        /// Get selector contacts from the TeltaLor server. 
        /// </summary>
        private async Task GetSelectorContacts(ContactSelectorOptions csOptions)
        {
            try
            {
                var contactService = await GetContactService();
                var results = await contactService.GetSelectorContacts(csOptions);
                MessagingCenter.Send(this, "SuccessfulRequestSelectorContactsResult", results);
            }
            catch (Exception e)
            {
                CSException ex = new CSException("GetSelectorContacts", e);
                MessagingCenter.Send(this, "InternalException", ex);
            }
        }


        /// <summary>
        /// Gets the client API on every call rather than caching it, so each request uses whatever
        /// client SecurityManager currently provides.
        /// </summary>
        private async Task<IContactService> GetContactService()
        {
            var clientApi = await SecurityManager.GetClientApi();
            return await clientApi.Contacts();
        }

        private void InitializeMessageCenterSubscriptions()
        {
            // Called by ContactSelectorPage
            // Triggers Events: failure = InternalException
            MessagingCenter.Subscribe<DefaultMessagingCenterSender>(this, "RequestContactLookupTypes", async (sender) =>
            {
                // ConfigureAwait(false) means the rest of the handler may run off the UI thread,
                // so subscribers to the resulting messages must marshal back to the UI thread
                // before touching views.
                await GetContactLookupTypes().ConfigureAwait(false);
            });

            // Called by ContactSelectorPage
            // Triggers Events: success = SuccessfulRequestSelectorContactsResult, failure = InternalException
            MessagingCenter.Subscribe<DefaultMessagingCenterSender, ContactSelectorOptions>(this, "RequestContactSelectorContacts", async (sender, options) =>
            {
                await GetSelectorContacts(options).ConfigureAwait(false);
            });

        }

    }
}
