// Stand-in for the TeltaLor web API's documents module (TeltaLor.Documents): the document reference
// types, the attachments of a record, their files (kept as uploaded), uploads and deletions.
using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace TeltaLorServer
{
    public static class DocumentRoutes
    {
        public static void Map(WebApplication app, ServerState state)
        {
            app.MapGet("/api/documents/referencetypes/{refType}", (string refType) =>
            {
                var type = state.Find("DocumentReferenceTypes", "Name", refType);
                return type == null ? Http.NotFound("The document reference type") : Http.Json(type);
            });

            app.MapGet("/api/documents/{refType}/{refId:guid}", (string refType, Guid refId) =>
                Http.Json(new JArray(state.Records("Documents").Where(d =>
                    !(bool)d["IsDeleted"] && string.Equals((string)d["ReferenceType"], refType, StringComparison.OrdinalIgnoreCase)
                    && string.Equals((string)d["ReferenceId"], refId.ToString(), StringComparison.OrdinalIgnoreCase)))));

            app.MapGet("/api/documents/attachment/{id:guid}", (Guid id) =>
            {
                var file = state.Find("AttachmentFiles", "AttachmentReferenceId", id.ToString());
                return file == null ? Http.NotFound("The attachment") : Results.Bytes(Convert.FromBase64String((string)file["Content"]), (string)file["MimeType"]);
            });

            app.MapPost("/api/documents", async (HttpContext context) =>
            {
                var form = await context.Request.ReadFormAsync();
                var upload = form.Files["file"];
                if (upload == null)
                    return Http.ModelState(("file", "A file is required."));
                if (!Guid.TryParse(form["ReferenceId"], out var referenceId) || string.IsNullOrEmpty(form["ReferenceType"]))
                    return Http.ModelState(("ReferenceId", "The document needs the record it belongs to."));

                byte[] content;
                using (var stream = new MemoryStream())
                {
                    await upload.CopyToAsync(stream);
                    content = stream.ToArray();
                }
                var user = Http.User(context);
                var attachmentReferenceId = ServerState.NewId();
                var document = new JObject
                {
                    ["Id"] = ServerState.NewId(),
                    ["AttachmentReferenceId"] = attachmentReferenceId,
                    ["AttachmentId"] = ServerState.NewId(),
                    ["ReferenceId"] = referenceId.ToString(),
                    ["ReferenceType"] = form["ReferenceType"].ToString(),
                    ["DocumentType"] = form["DocumentType"].ToString(),
                    ["MimeType"] = upload.ContentType,
                    ["Title"] = form["Title"].ToString(),
                    ["Description"] = form["Description"].ToString(),
                    ["SizeInKilobytes"] = (content.Length + 1023) / 1024,
                    ["ContactId"] = user["ContactId"],
                    ["ContactName"] = ServerState.FullName(user),
                    ["CreatedDateTime"] = state.LocalNow(),
                    ["TimeStamp"] = state.InstantNow(),
                    ["IsDeleted"] = false,
                    ["FileName"] = upload.FileName,
                    ["CreatedByContactId"] = user["ContactId"],
                    ["CreatedByName"] = ServerState.FullName(user),
                    ["UpdatedDateTime"] = null
                };
                state.List("Documents").Add(document);
                state.List("AttachmentFiles").Add(new JObject
                {
                    ["AttachmentReferenceId"] = attachmentReferenceId,
                    ["MimeType"] = upload.ContentType,
                    ["Content"] = Convert.ToBase64String(content)
                });
                return Http.Json(new JArray(document));
            });

            app.MapPut("/api/documents/{id:guid}", async (HttpContext context, Guid id) =>
            {
                var document = state.Find("Documents", "Id", id.ToString());
                if (document == null)
                    return Http.NotFound("The document");
                var update = await Http.ReadJson(context.Request);
                document["Title"] = update["Title"];
                document["Description"] = update["Description"];
                document["DocumentType"] = update["DocumentType"];
                document["UpdatedDateTime"] = state.LocalNow();
                return Http.Json(document);
            });

            app.MapDelete("/api/documents/attachment/{id:guid}", (Guid id) =>
            {
                var document = state.Find("Documents", "AttachmentReferenceId", id.ToString());
                if (document == null)
                    return Http.NotFound("The attachment");
                document["IsDeleted"] = true;
                return Http.Json(document);
            });
        }
    }
}
