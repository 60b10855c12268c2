/*
 * Adds an attachment stream to DocumentFormData. This class neither opens nor disposes that
 * stream.
 */
using System.IO;
using TeltaLor.Documents.Models.ViewModels;

namespace CSCore
{
    public class DocumentFormDataExt: DocumentFormData
    {
        public DocumentFormDataExt()
        {
        }

        public Stream AttachmentStream { get; set; }

    }
}
