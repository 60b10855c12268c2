/*
 * Client-side contact service that turns each call into one request through the shared web API
 * client. Each request uses the inherited ModuleName and an endpoint name equal to the method
 * name. Ids travel as an id query-string value and models as JSON payloads. GetSelectorContacts is
 * the only method with logic: it maps caller options to an internal query model and, when personal
 * contacts are wanted, first calls GetContactsLookupTypes to find the Personal category id. No
 * state is kept beyond the client.
 */
using TeltaLor.Client;
using TeltaLor.Client.Common;
using TeltaLor.Client.Models;
using TeltaLor.Contacts.Enumerations;
using TeltaLor.Contacts.Models.Domain;
using TeltaLor.Contacts.Models.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TeltaLor.Contacts
{
    public class ContactService : ApiServiceBase, IContactService
    {
        public ContactService(ITeltaLorWebApiClient client)
        {
            // _client is not declared in this class, so it is the base class field; every method
            // below sends through it, and a null client fails only on the first request.
            _client = client;
        }

        #region Contact reference methods

        /// <summary>
        /// Returns all contacts filtered on an options model. This is normally
        /// used to populate a contact selector control.
        /// </summary>
        /// <param name="options">The selector filter options.</param>
        public async Task<List<ContactSelectorViewModel>> GetSelectorContacts(ContactSelectorOptions options)
        {
            // Null options throw NullReferenceException here. Fields are renamed on the way, for
            // example RestrictToOnlyExitingReferencedContacts becomes RestrictToReference, so the
            // JSON matches the query model.
            ContactsQueryOptions backendOptionModel = new ContactsQueryOptions()
            {
                Categories = options.NonPersonalCategoryIds,
                IncludePersonalContacts = options.IncludePersonalContacts,
                ReferenceId = options.ReferenceId,
                ReferenceType = options.ReferenceType,
                RestrictToReference = options.RestrictToOnlyExitingReferencedContacts,
                ExcludeExistingReferences = options.ExcludeExistingReferencedContacts
            };

            if (backendOptionModel.IncludePersonalContacts)
            {
                // Adds an extra round trip on every call that includes personal contacts, since
                // this class keeps no cached lookups.
                var types = await GetContactsLookupTypes();

                // The match is exact and case-sensitive, so a category named personal is not
                // found; with duplicate names FirstOrDefault keeps the first in response order.
                var persoanlCategory = types.ContactCategories
                    .Where(c => c.Name == "Personal")
                    .FirstOrDefault();

                if (persoanlCategory != null)
                {
                    backendOptionModel.PersonalCategoryId = persoanlCategory.Id;
                }
                else
                {
                    // Without a Personal category there is no id to filter on, so personal
                    // contacts are turned off rather than sent with a null PersonalCategoryId.
                    backendOptionModel.IncludePersonalContacts = false;
                }
            }

            TeltaLorWebApiClientHttpParms parameters = new TeltaLorWebApiClientHttpParms()
            {
                Payload = CSJsonConvert.Serialize(backendOptionModel)
            };

            // The whole query model, category id list included, goes in the JSON body of a POST.
            return await _client.Post<List<ContactSelectorViewModel>>(ModuleName, "GetSelectorContacts", parameters);
        }

        /// <summary>
        /// Returns a contact's reference model.
        /// </summary>
        public async Task<ContactReferenceDetail> GetContactReference(Guid id)
        {
            // Guid.ToString gives the hyphenated 36-character form used for the id value.
            TeltaLorWebApiClientHttpParms parameters = new TeltaLorWebApiClientHttpParms()
            {
                QuerystringParams = new Dictionary<string, string>()
                {
                    { "id", id.ToString() }
                }
            };

            return await _client.Get<ContactReferenceDetail>(ModuleName, "GetContactReference", parameters);
        }

        /// <summary>
        /// Creates a new contact reference.
        /// </summary>
        public async Task<ContactReferenceDetail> CreateContactReference(ContactReferencePostModel postModel)
        {
            TeltaLorWebApiClientHttpParms parameters = new TeltaLorWebApiClientHttpParms()
            {
                Payload = CSJsonConvert.Serialize(postModel)
            };

            return await _client.Post<ContactReferenceDetail>(ModuleName, "CreateContactReference", parameters);
        }

        /// <summary>
        /// Updates an existing contact reference
        /// </summary>
        public async Task<ContactReferenceDetail> UpdateContactReference(Guid id, ContactReferencePutModel putModel)
        {
            // The id goes in the query string while putModel.Id is also sent in the body; nothing
            // here checks that the two agree.
            TeltaLorWebApiClientHttpParms parameters = new TeltaLorWebApiClientHttpParms()
            {
                QuerystringParams = new Dictionary<string, string>()
                {
                    { "id", id.ToString() }
                },
                Payload = CSJsonConvert.Serialize(putModel)
            };

            return await _client.Put<ContactReferenceDetail>(ModuleName, "UpdateContactReference", parameters);
        }

        /// <summary>
        /// Deletes a contact reference
        /// </summary>
        public async Task DeleteContactReference(Guid id)
        {
            TeltaLorWebApiClientHttpParms parameters = new TeltaLorWebApiClientHttpParms()
            {
                QuerystringParams = new Dictionary<string, string>()
                {
                    { "id", id.ToString() }
                }
            };

            // No result comes back; completing the task is the only signal.
            await _client.Delete(ModuleName, "DeleteContactReference", parameters);
        }

        #endregion
        #region Contact lookup methods

        /// <summary>
        /// Returns all contact related lookup values.
        /// </summary>
        public async Task<ContactLookupsViewModel> GetContactsLookupTypes()
        {
            // This endpoint takes no id or payload, so the parameters are null.
            return await _client.Get<ContactLookupsViewModel>(ModuleName, "GetContactsLookupTypes", null);
        }

        #endregion
    }
}
