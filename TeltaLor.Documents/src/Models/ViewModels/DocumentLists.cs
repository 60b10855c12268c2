using System.Collections.Generic;

namespace TeltaLor.Documents.Models.ViewModels
{
    /// <summary>
    /// Holds the result of GetDocuments, split into attached document references and form
    /// responses.
    /// </summary>
    public class DocumentLists
    {
        /// <summary>
        /// Both lists start out empty, so callers can add to them or loop over them without null
        /// checks.
        /// </summary>
        public DocumentLists()
        {
            DocumentReferences = new List<DocumentReference>();
            FormResponses = new List<FormResponseListItem>();
        }

        public List<DocumentReference> DocumentReferences { get; set; }
        public List<FormResponseListItem> FormResponses { get; set; }
    }
}
