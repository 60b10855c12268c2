// Stand-in for the TeltaLor web API's wire conventions: JSON bodies in the client's shape (PascalCase,
// nulls written), ModelState errors, and paged lists with the X-Page, X-Page-Size, X-Total-Count and
// Link headers the client reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TeltaLorServer
{
    public static class Http
    {
        public const int DefaultPageSize = 5;

        public static IResult Json(object value) =>
            Results.Text(value is JToken token ? token.ToString(Formatting.None) : JsonConvert.SerializeObject(value), "application/json");

        public static async Task<JObject> ReadJson(HttpRequest request)
        {
            using (var reader = new StreamReader(request.Body))
            {
                var text = await reader.ReadToEndAsync();
                return string.IsNullOrWhiteSpace(text) ? new JObject() : ServerState.Parse(text);
            }
        }

        public static JObject User(HttpContext context) => (JObject)context.Items["User"];

        /// <summary>
        /// A 400 naming the fields that failed, as the API's model validation answers.
        /// </summary>
        public static IResult ModelState(params (string Field, string Message)[] errors)
        {
            var state = new JObject();
            foreach (var error in errors)
                state[error.Field] = new JArray(error.Message);
            return Results.Text(new JObject { ["Message"] = "The request is invalid.", ["ModelState"] = state }.ToString(Formatting.None), "application/json", statusCode: 400);
        }

        public static IResult NotFound(string what) =>
            Results.Text(new JObject { ["Message"] = what + " was not found." }.ToString(Formatting.None), "application/json", statusCode: 404);

        /// <summary>
        /// One page of the items; page and page_size come from the query (1 and DefaultPageSize when
        /// absent). The Link entries carry the request's own host and path, of which the client
        /// keeps only the path.
        /// </summary>
        public static IResult Paged(HttpContext context, IEnumerable<JToken> items)
        {
            var all = items.ToList();
            var query = context.Request.Query;
            var size = int.TryParse(query["page_size"], out var s) && s > 0 ? s : DefaultPageSize;
            var last = Math.Max(1, (int)Math.Ceiling(all.Count / (double)size));
            var page = int.TryParse(query["page"], out var p) && p > 0 ? Math.Min(p, last) : 1;

            string Link(int number, string rel) =>
                $"<http://{context.Request.Host}{context.Request.Path}?page={number}&page_size={size}>; page={number}; rel=\"{rel}\"";

            var links = new List<string> { Link(1, "first") };
            if (page > 1)
                links.Add(Link(page - 1, "prev"));
            if (page < last)
                links.Add(Link(page + 1, "next"));
            links.Add(Link(last, "last"));

            var headers = context.Response.Headers;
            headers["X-Page"] = page.ToString();
            headers["X-Page-Size"] = size.ToString();
            headers["X-Total-Count"] = all.Count.ToString();
            headers["Link"] = string.Join(",", links);
            return Json(new JArray(all.Skip((page - 1) * size).Take(size)));
        }
    }
}
