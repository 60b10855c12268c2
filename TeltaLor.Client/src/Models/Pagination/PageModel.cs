/*
 * Holds one page of results and its paging links. Setting LinkInfo splits the comma-separated
 * header into PageLinkDetail entries. NextPage, PrevPage, FirstPage and LastPage rebuild a URL
 * from the matching entry's path, the current PageSize and that entry's page number. BaseRoute is
 * taken from the first parsed link that has one.
 */
using TeltaLor.Client.Enumerations.Pagination;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TeltaLor.Client.Models.Pagination
{
    public class PageModel
    {
        private string _linkInfo;
        private IList<PageLinkDetail> _links;

        public PageModel()
        {
            _links = new List<PageLinkDetail>();
        }

        public int CurrentPageNumber { get; set; }
        public int PageSize { get; set; }
        public int TotalMessages { get; set; }
        public string BaseRoute { get; private set; }
        public string LinkInfo
        {
            get
            {
                return _linkInfo;
            }
            set
            {
                _linkInfo = value;
                // Parsing adds to _links without clearing them, so after a second assignment
                // GetLink still returns the earliest entry for each relationship.
                ParseLinkInfo();
            }
        }
        public string NextPage
        {
            get
            {
                return GetLink(PagingRelationship.Next);
            }
        }
        public string PrevPage
        {
            get
            {
                return GetLink(PagingRelationship.Prev);
            }
        }
        public string FirstPage
        {
            get
            {
                return GetLink(PagingRelationship.First);
            }
        }
        public string LastPage
        {
            get
            {
                return GetLink(PagingRelationship.Last);
            }
        }
        public IEnumerable<object> CurrentPage { get; set; }

        private string GetLink(PagingRelationship relationship)
        {
            var link = _links.Where(l => l.Relationship == relationship).FirstOrDefault();

            // With PageSize 25 and a link to /api/items for page 3, this gives
            // "/api/items?page_size=25&page=3". PageSize is read when the property is read, and
            // null is returned when no link has this relationship.
            return link != null ? $"{link.Link}?page_size={PageSize}&page={link.LinkPageNumber}" : null;
        }

        private void ParseLinkInfo()
        {
            if (LinkInfo != null && LinkInfo.Length > 0)
            {
                var allLinks = LinkInfo.Split(',');
                for (var i = 0; i < allLinks.Length; i++)
                {
                    if (!string.IsNullOrEmpty(allLinks[i]))
                    {
                        var link = new PageLinkDetail(allLinks[i]);
                        // BaseRoute is set once, by the first link with a non-empty path, and
                        // later links do not change it.
                        BaseRoute = string.IsNullOrEmpty(BaseRoute) ? link.Link : BaseRoute;
                        _links.Add(link);
                    }
                }
            }
        }
    }
}
