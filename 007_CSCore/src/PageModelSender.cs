using TeltaLor.Client.Enumerations.Pagination;

namespace CSCore
{

    public class PageModelSender
    {
        /// <summary>
        /// Relationship is None when the caller gives no paging relationship.
        /// </summary>
        public PageModelSender(PagingRelationship  rel = PagingRelationship.None)
        {
            Relationship = rel;
        }

        public PagingRelationship Relationship { get; set; }
    }
}
