/*
 * Builds a PageModel from an HTTP response by pairing the already deserialized body with the
 * X-Page, X-Page-Size, X-Total-Count and Link headers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using TeltaLor.Client.Models.Pagination;

namespace TeltaLor.Client.Common.Pagination {

    internal class PagingUtility {

        public static PageModel CapturePagingHeaders<U>(HttpResponseHeaders respHeaders, U deserializedContent) {
            var p = new PageModel();
            // The cast yields null when the content is not a sequence of reference-type items, for
            // example a List<int>.
            p.CurrentPage = deserializedContent as IEnumerable<dynamic>;
            // First throws InvalidOperationException when a header is absent, while
            // Convert.ToInt32 turns a null header value into 0.
            var respPage = respHeaders.First(h => h.Key == "X-Page").Value.FirstOrDefault();
            p.CurrentPageNumber = Convert.ToInt32(respPage);
            var respPageSize = respHeaders.First(h => h.Key == "X-Page-Size").Value
                .FirstOrDefault();
            p.PageSize = Convert.ToInt32(respPageSize);
            var respTotalMessages = respHeaders.First(h => h.Key == "X-Total-Count").Value
                .FirstOrDefault();
            p.TotalMessages = Convert.ToInt32(respTotalMessages);
            p.LinkInfo = respHeaders.First(h => h.Key == "Link").Value.FirstOrDefault();
            return p;
        } //end
    } //end class
}
