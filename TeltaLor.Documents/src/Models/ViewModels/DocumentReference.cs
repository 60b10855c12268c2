/*
 * Describes one document attached to a reference (ReferenceId plus ReferenceType). Instances are
 * returned by upload, update and listing calls.
 */
using System;
using NodaTime;

namespace TeltaLor.Documents.Models.ViewModels
{
    public class DocumentReference
    {
        public Guid AttachmentReferenceId { get; set; }
        /// <summary>
        /// GetDocuments relies on the AttachmentId key to tell these records apart from form
        /// responses.
        /// </summary>
        public Guid AttachmentId { get; set; }
        public Guid ReferenceId { get; set; }
        public string ReferenceType { get; set; }
        public string DocumentType { get; set; }
        public string MimeType { get; set;}
        public string Title { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// The size is nullable, so a missing size is read as null rather than zero.
        /// </summary>
        public int? SizeInKilobytes { get; set; }
        public Guid? ContactId { get; set; }
        public string ContactName { get; set; }
        /// <summary>
        /// The creation time is a NodaTime LocalDateTime with no time zone, while TimeStamp is an
        /// Instant, a fixed point on the global timeline.
        /// </summary>
        public LocalDateTime CreatedDateTime { get; set; }
        public Instant TimeStamp { get; set; }
        public bool IsDeleted { get; set; }
        public string FileName { get; set; }
        public Guid CreatedByContactId { get; set; }
        public string CreatedByName { get; set; }
        public LocalDateTime? UpdatedDateTime { get; set; }
    }
}
