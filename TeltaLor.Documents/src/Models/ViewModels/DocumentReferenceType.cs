/*
 * Describes a document reference type and its permission settings, as returned by
 * GetReferenceTypes.
 */
namespace TeltaLor.Documents.Models.ViewModels
{
    public class DocumentReferenceType
    {
        public string Name { get; set; }
        public virtual int ViewPermission { get; set; }
        public virtual int EditPermission { get; set; }
        public virtual int AddPermission { get; set; }
        public string AuthorizationService { get; set; }
        /// <summary>
        /// The document types come back as a single string, not a list.
        /// </summary>
        public string DocumentTypes { get; set; }
    }
}
