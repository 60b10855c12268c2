using TeltaLor.Client.Enumerations.Pagination;

namespace CSCore
{

    public class PageModelSender
    {
        /// <summary>
        /// Relationship is Initial when the caller gives no paging relationship.
        /// </summary>
        public PageModelSender(PagingRelationship  rel = PagingRelationship.Initial)
        {
            Relationship = rel;
        }

        public PagingRelationship Relationship { get; set; }
    }
}
