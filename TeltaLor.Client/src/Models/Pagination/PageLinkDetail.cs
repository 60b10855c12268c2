using TeltaLor.Client.Enumerations.Pagination;
using System;
using System.Text.RegularExpressions;

namespace TeltaLor.Client.Models.Pagination
{
    public class PageLinkDetail
    {
        private const string BAD_URL_LOCAL_HOST_EXP = "^<http://localhost:(?:\\d+)?";
        private Regex _regexp;

        public PageLinkDetail() { }
        public PageLinkDetail(string someLinkInfo)
        {
            _regexp = new Regex(BAD_URL_LOCAL_HOST_EXP, RegexOptions.None, TimeSpan.FromMilliseconds(150));

            if (someLinkInfo != null && someLinkInfo.Length > 0)
            {
                var linkParts = someLinkInfo.Split(';');
                for (var i = 0; i < linkParts.Length; i++)
                {
                    if (i == 0)
                    {
                        var bad_url = linkParts[i];
                        var localHostMatch = _regexp.Match(bad_url);
                        if ( localHostMatch != null && !string.IsNullOrEmpty(localHostMatch.Value))
                        {
                            // Only the path is kept, as below: the query and the closing '>' go.
                            this.Link = bad_url.Replace(localHostMatch.Value, "").Split('?', '>')[0];
                        }
                        else
                        {
                            // Substring(1) drops the leading '<' and TrimEnd the closing '>'. A
                            // relative or malformed URL throws UriFormatException.
                            var good_url = new Uri(bad_url.Substring(1).TrimEnd('>'));
                            if (good_url != null)
                            {
                                this.Link = good_url.AbsolutePath;
                            }
                        }

                    }
                    else if (i == 1)
                    {
                        // int.Parse throws FormatException when the second part has no number
                        // after '='. For example, " page=2" gives "2", which parses to 2.
                        LinkPageNumber = int.Parse(Value(linkParts[i]));
                    }
                    else {
                        // Value keeps the quotes, such as "\"next\"", so Contains is used. The
                        // checks run first, next, prev, last, and the first one that matches
                        // decides. When several trailing parts exist, the last one processed sets
                        // Relationship, and a part that matches none leaves it as it was.
                        var relationShip = Value(linkParts[i]);
                        if (relationShip.Contains("first"))
                        {
                            Relationship = PagingRelationship.First;
                        }
                        else if (relationShip.Contains("next"))
                        {
                            Relationship = PagingRelationship.Next;
                        }
                        else if (relationShip.Contains("prev"))
                        {
                            Relationship = PagingRelationship.Prev;
                        }
                        else if (relationShip.Contains("last"))
                        {
                            Relationship = PagingRelationship.Last;
                        }
                    }
                }
            }
        }
        public string Link { get; set; }
        public int LinkPageNumber { get; set; }
        public PagingRelationship Relationship { get; set; }

        /// <summary>
        /// Returns the text after the first '=' up to any next '=', untrimmed. Null, empty or no
        /// '=' gives "".
        /// </summary>
        private string Value(string aKeyEqualValuePair)
        {
            var retVal = "";
            if (aKeyEqualValuePair != null && aKeyEqualValuePair.Length > 0)
            {
                var keyvalue = aKeyEqualValuePair.Split('=');
                if (keyvalue.Length > 1)
                {
                    retVal = keyvalue[1];
                }
            }
            return retVal;
        }
    }
}
