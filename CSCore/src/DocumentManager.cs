using TeltaLor.Client;
using TeltaLor.Documents;
using TeltaLor.Documents.Models.ViewModels;

using System;
using System.IO;
using System.Threading.Tasks;
using System.Linq;

using Xamarin.Forms;
using TeltaLor.Documents.Extensions;

namespace CSCore
{
    /// <summary>
    /// Handles listing, downloading, creating, updating and deleting documents for screens, each
    /// answered by a success message or InternalException.
    /// </summary>
    public class DocumentManager : BaseEntityManager
    {
        public DocumentManager()
        {
            InitializeMessageCenterSubscriptions();
        }

        private async Task<IDocumentService> GetDocumentService()
        {
            var clientApi = await SecurityManager.GetClientApi();
            return await clientApi.Documents();
        }

        /// <summary>
        /// Get a list of document referenced for an entity. 
        /// </summary>
        private async Task RequestDocuments(Guid refId, string refType)
        {
            try
            {
                var docService = await GetDocumentService();
                var results = await docService.GetDocuments(refId, refType);
                MessagingCenter.Send(this, "SuccessfulRequestDocumentsResults", results);
            }
            catch (Exception e)
            {
                CSException ex = new CSException("RequestDocuments", e);
                MessagingCenter.Send(this, "InternalException", ex);
            }
        }

        /// <summary>
        /// Gets a DocumentReferenceType object for the given refType string.
        /// </summary>
        /// <param name="refType">The reference type string value to retrieve (eg. 'Facility', 'Department', 'Patient', etc...</param>
        private async Task RequestDocumentReferenceType(string refType)
        {
            try
            {
                var docService = await GetDocumentService();
                var results = await docService.GetReferenceTypes(refType, true);
                MessagingCenter.Send(this, "SuccessfulRequestDocReferenceTypeResults", results);
            }
            catch(Exception e)
            {
                CSException ex = new CSException("RequestDocumentReferenceType", e);
                MessagingCenter.Send(this, "InternalException", ex);
            }
        }

        /// <summary>
        /// Retrieves a local path to a file attachment 
        /// </summary>
        private async Task GetAttachment(DocumentReference docRef)
        {
            try
            {
                var docService = await GetDocumentService();
                // The server looks attachments up by AttachmentReferenceId, not by document id.
                var stream = await docService.GetDocumentAttachment(docRef.AttachmentReferenceId);
                // Files are saved under the server file name, so two attachments with the same
                // name overwrite each other in the local folder.
                var localStoragePath = await FileExtensions.SaveToLocalFolderAsync(stream, docRef.FileName);

                // Only the local path is sent; the saved file stays on the device until a
                // ClearAttachments message removes it.
                MessagingCenter.Send(this, "SuccessfulGetAttachmentResults", localStoragePath);
            }
            catch (Exception e)
            {
                CSException ex = new CSException("GetAttachment", e);
                MessagingCenter.Send(this, "InternalException", ex);
            }
        }

        /// <summary>
        /// Creates a new DocumentReference object along with a new AttachmentReference object. The AttachmentReference will have 
        /// the attachment data associated with it.
        /// </summary>
        /// <returns>A list of DocumentReference objects</returns>
        private async Task CreateDocument(DocumentFormData docData, Stream attachmentStream)
        {
            // The MIME type must be set before the upload because the server reads the file type
            // from it, not from the stream.
            try
            {
                // Way that server can know the stream has a doc extension
                docData.MimeType = MimeTypes.GetMimeType(docData.FileName);

                var docService = await GetDocumentService();
                var results = await docService.CreateDocument(docData, attachmentStream);

                // The sound plays only after the server call succeeds, never on failure.
                PlaySubmitSuccessfulSound();

                MessagingCenter.Send(this, "SuccessfulCreateDocumentResults", results);
            }
            catch (Exception e)
            {
                CSException ex = new CSException("CreateDocument", e);
                MessagingCenter.Send(this, "InternalException", ex);
            }
        }

        /// <summary>
        /// Updates the DocumentReference object
        /// </summary>
        /// <returns>A DocumentReference object</returns>
        private async Task UpdateDocument(DocumentUpdateFormData updateData)
        {
            try
            {
                var docService = await GetDocumentService();
                var results = await docService.UpdateDocument(updateData);

                PlaySubmitSuccessfulSound();

                MessagingCenter.Send(this, "SuccessfulUpdateDocumentResults", results);
            }
            catch (Exception e)
            {
                CSException ex = new CSException("UpdateDocument", e);
                MessagingCenter.Send(this, "InternalException", ex);
            }
        }

        /// <summary>
        /// Deletes the AttachmentReference and DocumentReference objects
        /// </summary>
        private async Task DeleteDocument(Guid attachmentReferenceId)
        {
            try
            {
                var docService = await GetDocumentService();

                // nothing is returned
                await docService.DeleteDocument(attachmentReferenceId);

                PlaySubmitSuccessfulSound();

                // This message has no payload because the delete call returns nothing.
                MessagingCenter.Send(this, "SuccessfulDeleteDocumentResults");
            }
            catch (Exception e)
            {
                CSException ex = new CSException("DeleteDocument", e);
                MessagingCenter.Send(this, "InternalException", ex);
            }
        }

        /// <summary>
        /// Deletes every file in the local folder, not only downloaded attachments, so nothing else
        /// should be stored there.
        /// </summary>
        private void ClearAttachments()
        {
            try
            {
                // The folder is listed twice; a file removed between the two calls raises no error
                // because File.Delete ignores missing files.
                if(Directory.GetFiles(FileExtensions.LocalFolder).Length > 0)
                {
                    var fileNameList = Directory.GetFiles(FileExtensions.LocalFolder);
                    foreach (string file in fileNameList)
                    {
                        File.Delete(file);
                    }
                }    
            }
            catch(Exception e)
            {
                // Errors here go to DebugMessage rather than InternalException, so a failed
                // cleanup is never shown to the user.
                DebugMessageCenterObject dmco = new DebugMessageCenterObject();
                MessagingCenter.Send(dmco, "DebugMessage", e);
            }
        }

        private void InitializeMessageCenterSubscriptions()
        {
            // Called by PatientDocumentListPage
            // Triggers Events: success=  SuccessfulRequestDocReferenceTypeResults,  failure = InternalException
            MessagingCenter.Subscribe<DefaultMessagingCenterSender, string>(this, "RequestDocReferenceType", async (sender, refType) =>
            {
                await RequestDocumentReferenceType(refType).ConfigureAwait(false);
            });
            // Called by PatientDocumentListPage
            // Triggers Events: success=  SuccessfulRequestDocumentsResults,  failure = InternalException
            MessagingCenter.Subscribe<DefaultMessagingCenterSender, DocumentFormData>(this, "RequestDocuments", async (sender, reqInfo) =>
            {
                // Only ReferenceId and ReferenceType are used from the form data; its other fields
                // are ignored.
                await RequestDocuments(reqInfo.ReferenceId, reqInfo.ReferenceType).ConfigureAwait(false);
            });

            // Called by PatientDocumentListPage
            // Triggers Events: success=  SuccessfulGetAttachmentResults,  failure = InternalException
            MessagingCenter.Subscribe<DefaultMessagingCenterSender, DocumentReference>(this, "GetAttachment", async (sender, docRef) =>
            {
                await GetAttachment(docRef).ConfigureAwait(false);
            });

            // Called by AddDocumentPage
            // Triggers Events: success=  SuccessfulCreateDocumentResults,  failure = InternalException
            MessagingCenter.Subscribe<DefaultMessagingCenterSender, DocumentFormDataExt>(this, "CreateDocument", async (sender, docData) =>
            {
                // The stream travels inside the message payload; this manager never disposes it,
                // so the sender keeps ownership.
                await CreateDocument(docData, docData.AttachmentStream).ConfigureAwait(false);
            });

            // Called by AddDocumentPage
            // Triggers Events: success=  SuccessfulUpdateDocumentResults,  failure = InternalException
            MessagingCenter.Subscribe<DefaultMessagingCenterSender, DocumentUpdateFormData>(this, "UpdateDocument", async (sender, docData) =>
            {
                await UpdateDocument(docData).ConfigureAwait(false);
            });

            // Called by AddDocumentPage
            // The Document Attachment Reference is required for this action from the server
            // Triggers Events: success=  SuccessfulDeleteDocumentResults,  failure = InternalException
            MessagingCenter.Subscribe<DefaultMessagingCenterSender, Guid>(this, "DeleteDocument", async (sender, attachmentRefId) =>
            {
                // The id must be the attachment reference id; deleting it removes the document
                // reference as well.
                await DeleteDocument(attachmentRefId).ConfigureAwait(false);
            });

            // Called by PatientDocumentListPage, AddDocumentPage
            MessagingCenter.Subscribe<DefaultMessagingCenterSender>(this, "ClearAttachments", (sender) =>
            {
                // Runs synchronously on the sending thread, unlike the other handlers.
                ClearAttachments();
            });
        }
    }
}
