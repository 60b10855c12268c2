// Stand-in for the TeltaLor web API's contacts module (TeltaLor.Contacts): lookup types, the
// contacts a selector offers, and contact references that tie a contact to a record.
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace TeltaLorServer
{
    public static class ContactRoutes
    {
        public static void Map(WebApplication app, ServerState state)
        {
            app.MapGet("/api/contacts/lookups", () => Http.Json(state.Data["ContactLookups"]));

            // The contacts of the asked-for categories, plus the personal contacts tied to the
            // reference when asked; then kept to, or kept from, those already referenced.
            app.MapPost("/api/contacts/selector", async (HttpContext context) =>
            {
                var options = await Http.ReadJson(context.Request);
                var categories = (options["Categories"] as JArray ?? new JArray()).Select(c => (string)c).ToList();
                var personal = (bool?)options["IncludePersonalContacts"] == true ? (string)options["PersonalCategoryId"] : null;
                var referenceId = (string)options["ReferenceId"];
                bool Referenced(JObject contact) => state.Records("ContactReferences").Any(r =>
                    (string)r["ContactId"] == (string)contact["Id"] && (string)r["ReferenceId"] == referenceId && !(bool)r["IsDeleted"]);

                var contacts = state.Records("Contacts").Where(c =>
                    categories.Contains((string)c["ContactCategoryId"], StringComparer.OrdinalIgnoreCase)
                    || (personal != null && string.Equals((string)c["ContactCategoryId"], personal, StringComparison.OrdinalIgnoreCase) && Referenced(c)));
                if ((bool?)options["RestrictToReference"] == true)
                    contacts = contacts.Where(Referenced);
                if ((bool?)options["ExcludeExistingReferences"] == true)
                    contacts = contacts.Where(c => !Referenced(c));
                return Http.Json(new JArray(contacts));
            });

            app.MapGet("/api/contacts/references/{id:guid}", (Guid id) =>
            {
                var reference = state.Find("ContactReferences", "Id", id.ToString());
                return reference == null ? Http.NotFound("The contact reference") : Http.Json(reference);
            });

            app.MapPost("/api/contacts/references", async (HttpContext context) =>
            {
                var post = await Http.ReadJson(context.Request);
                if (state.Find("Contacts", "Id", (string)post["ContactId"]) == null)
                    return Http.ModelState(("model.ContactId", "The contact was not found."));
                post["Id"] = ServerState.NewId();
                post["IsDeleted"] = false;
                post["Duties"] = post["Duties"]?.Type == JTokenType.Array ? post["Duties"] : new JArray();
                post["CreatedDateTime"] = state.InstantNow();
                state.List("ContactReferences").Add(post);
                return Http.Json(post);
            });

            app.MapPut("/api/contacts/references/{id:guid}", async (HttpContext context, Guid id) =>
            {
                var reference = state.Find("ContactReferences", "Id", id.ToString());
                if (reference == null)
                    return Http.NotFound("The contact reference");
                var put = await Http.ReadJson(context.Request);
                foreach (var property in put.Properties().Where(p => p.Name != "Id"))
                    reference[property.Name] = property.Value;
                return Http.Json(reference);
            });

            app.MapDelete("/api/contacts/references/{id:guid}", (Guid id) =>
            {
                var reference = state.Find("ContactReferences", "Id", id.ToString());
                if (reference == null)
                    return Http.NotFound("The contact reference");
                reference["IsDeleted"] = true;
                return Http.Json(reference);
            });
        }
    }
}
