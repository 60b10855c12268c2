/*
 * Carries the editable fields of an existing document, which UpdateDocument sends as the request
 * body.
 */
using System;
namespace TeltaLor.Documents.Models.ViewModels
{
    public class DocumentUpdateFormData
    {
        public Guid DocumentReferenceId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string DocumentType { get; set; }
    }
}
