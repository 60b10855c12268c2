/*
 * Wraps a remote document web API so that callers work with typed models instead of requests.
 * Every method packs its inputs into parameters and passes them to the injected client along with
 * ModuleName and an action name. The constructor sets the shared _client field, which every method
 * uses. GetDocuments is the only method that reshapes the response: it sorts one mixed list into
 * document references and form responses.
 */
using TeltaLor.Client;
using TeltaLor.Client.Common;
using TeltaLor.Client.Models;
using TeltaLor.Documents.Models.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace TeltaLor.Documents
{
    public class DocumentService : ApiServiceBase, IDocumentService
    {
        /// <summary>
        /// The client is stored as given, with no null check, and every later call goes through it.
        /// </summary>
        public DocumentService(ITeltaLorWebApiClient client)
        {
            this._client = client;
        }

        public async Task<List<DocumentReference>> CreateDocument(DocumentFormData formModel, Stream attachmentStream)
        {
            // Each form field is sent as a string parameter next to the file stream. ReferenceId
            // is formatted by Guid.ToString in its default hyphenated form. MimeType and FileName
            // go to Upload as separate arguments.
            Dictionary<string, string> parameters = new Dictionary<string, string>
            {
                { "ReferenceId", formModel.ReferenceId.ToString() },
                { "ReferenceType", formModel.ReferenceType },
                { "Title", formModel.Title },
                { "DocumentType", formModel.DocumentType },
                { "Description", formModel.Description }
            };
            // A single upload returns a list of references rather than one, so callers must handle
            // zero or several entries.
            return await _client.Upload<List<DocumentReference>>(ModuleName, "CreateDocument", formModel.MimeType, attachmentStream, formModel.FileName, parameters);
        }

        public async Task DeleteDocument(Guid attachmentId)
        {
            // The attachment id travels only in the query string under "id", and no body is sent.
            TeltaLorWebApiClientHttpParms parameters = new TeltaLorWebApiClientHttpParms
            {
                QuerystringParams = new Dictionary<string, string>
                {
                    { "id", attachmentId.ToString() }
                }
            };

            await _client.Delete(ModuleName, "DeleteDocument", parameters);
        }

        public async Task<DocumentReference> UpdateDocument(DocumentUpdateFormData updateModel)
        {
            // The id goes into the query string and the whole model is serialized as the body, so
            // DocumentReferenceId appears in both places.
            TeltaLorWebApiClientHttpParms parameters = new TeltaLorWebApiClientHttpParms
            {
                QuerystringParams = new Dictionary<string, string>
                {
                    { "id", updateModel.DocumentReferenceId.ToString() }
                },
                Payload = CSJsonConvert.Serialize(updateModel)
            };

            return await _client.Put<DocumentReference>(ModuleName, "UpdateDocument", parameters);
        }

        public async Task<byte[]> GetDocumentAttachment(Guid attachmentId)
        {
            TeltaLorWebApiClientHttpParms parameters = new TeltaLorWebApiClientHttpParms
            {
                QuerystringParams = new Dictionary<string, string>
                {
                    { "id", attachmentId.ToString() }
                }
            };

            // Returns the attachment's raw bytes and no MIME type, so callers need the
            // DocumentReference to know the content type.
            return await _client.GetBytes(ModuleName, "GetDocumentAttachment", parameters);
        }

        public async Task<DocumentLists> GetDocuments(Guid referenceId, string referenceType)
        {
            TeltaLorWebApiClientHttpParms parameters = new TeltaLorWebApiClientHttpParms
            {
                QuerystringParams = new Dictionary<string, string>
                {
                    { "refId", referenceId.ToString() },
                    { "refType", referenceType }
                }
            };

            // Elements are requested as plain objects because the list mixes two shapes. Each
            // element is kept as untyped JSON until it has been classified below.
            List<object> documentList = await _client.Get<List<object>>(ModuleName, "GetDocuments", parameters);
            DocumentLists documents = new DocumentLists();

            foreach (var doc in documentList)
            {
                // The cast assumes each element was deserialized as a Json.NET JObject. An element
                // of any other kind throws InvalidCastException and fails the whole call.
                JObject docObject = (JObject)doc;

                // The presence of the AttachmentId key alone decides the target list, even when
                // its value is null. For example, {"AttachmentId": ..., "Title": ...} goes to
                // DocumentReferences, while {"Id": ..., "FormName": ...} goes to FormResponses.
                // The check is case-sensitive, so a key spelled "attachmentId" is treated as a
                // form response.
                if (docObject.ContainsKey("AttachmentId"))
                {
                    // Each element is turned back into text and read again through CSJsonConvert,
                    // so the typed model is built with that converter's settings.
                    DocumentReference attachment = CSJsonConvert.Deserialize<DocumentReference>(docObject.ToString());
                    documents.DocumentReferences.Add(attachment);
                }
                else 
                {
                    var formResponce = CSJsonConvert.Deserialize<FormResponseListItem>(docObject.ToString());
                    documents.FormResponses.Add(formResponce);
                }
            }
            
            // An empty response gives a DocumentLists whose two lists are both empty, not null.
            return documents;
        }

        public async Task<DocumentReferenceType> GetReferenceTypes(string referenceType, bool useOrganizationTypes = true)
        {
            // bool.ToString sends "True" or "False" for forOrg.
            TeltaLorWebApiClientHttpParms parameters = new TeltaLorWebApiClientHttpParms
            {
                QuerystringParams = new Dictionary<string, string>
                {
                    { "refType", referenceType },
                    { "forOrg", useOrganizationTypes.ToString() }
                }
            };

            return await _client.Get<DocumentReferenceType>(ModuleName, "GetReferenceTypes", parameters);
        }
    }

    /// <summary>
    /// Lists the operations DocumentService exposes. ClientExtensions.Documents returns it under
    /// this interface.
    /// </summary>
    public interface IDocumentService
    {
        Task<DocumentReferenceType> GetReferenceTypes(string referenceType, bool useOrganizationTypes = true);

        Task<DocumentLists> GetDocuments(Guid referenceId, string referenceType);

        Task<byte[]> GetDocumentAttachment(Guid attachmentId);

        Task<List<DocumentReference>> CreateDocument(DocumentFormData formModel, Stream attachmentStream);

        Task DeleteDocument(Guid attachmentId);

        Task<DocumentReference> UpdateDocument(DocumentUpdateFormData updateModel);
    }
}
