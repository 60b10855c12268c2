/*
 * Describes a form response that GetDocuments returns alongside documents. Any listed element
 * without an AttachmentId key becomes one of these.
 */
using System;
using NodaTime;

namespace TeltaLor.Documents.Models.ViewModels
{
    public class FormResponseListItem
    {
        public Guid Id { get; set; }
        public string Description { get; set; }
        public Guid EntityId { get; set; }
        public Guid FormId { get; set; }
        public Guid FormVersionId { get; set; }
        public string FormName { get; set; }
        public string FormType { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// The reference type appears both as a nullable id and as a name string.
        /// </summary>
        public Guid? DocumentReferenceTypeId { get; set; }
        public string DocumentReferenceType { get; set; }
        public string DocumentType { get; set; }
        /// <summary>
        /// Both timestamps are NodaTime Instants, unlike DocumentReference, whose CreatedDateTime
        /// is a LocalDateTime with no zone.
        /// </summary>
        public Instant CreatedDateTime { get; set; }
        public Instant LastModifiedDateTime { get; set; }
    }
}
