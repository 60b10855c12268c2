/*
 * Contract for the contact client service: one selector query, one lookup fetch, and create, read,
 * update and delete calls for contact references, all asynchronous. ContactService implements it.
 */
using TeltaLor.Contacts.Models.Domain;
using TeltaLor.Contacts.Models.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TeltaLor.Contacts
{
    public interface IContactService
    {
        Task<List<ContactSelectorViewModel>> GetSelectorContacts(ContactSelectorOptions options);

        Task<ContactLookupsViewModel> GetContactsLookupTypes();
        Task<ContactReferenceDetail> GetContactReference(Guid id);
        Task<ContactReferenceDetail> CreateContactReference(ContactReferencePostModel postModel);
        Task<ContactReferenceDetail> UpdateContactReference(Guid id, ContactReferencePutModel putModel);

        Task DeleteContactReference(Guid id);
    }
}
