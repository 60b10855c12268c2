/*
 * Holds the fields a user fills in to upload a new document against a reference, which
 * DocumentService.CreateDocument sends with the file stream.
 */
using System;

namespace TeltaLor.Documents.Models.ViewModels
{
    public class DocumentFormData
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string DocumentType { get; set; }
        public string FileName { get; set; }
        public Guid ReferenceId { get; set; }
        public string ReferenceType { get; set; }
        public string MimeType { get; set; }
        public Guid? ContactId { get; set; }
    }
}
