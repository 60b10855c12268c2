// Stand-in for the TeltaLor web API's messaging routes. Every user has a mailbox of Unread, Read
// and Sent messages; sending puts a copy in each recipient's Unread and one in the sender's Sent.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace TeltaLorServer
{
    public static class MessageRoutes
    {
        public static void Map(WebApplication app, ServerState state)
        {
            app.MapGet("/api/core/messages/Unread", (HttpContext context) => Folder(context, state, "Unread"));
            app.MapGet("/api/core/messages", (HttpContext context) => Folder(context, state, "Read"));
            app.MapGet("/api/core/messages/Sent", (HttpContext context) => Folder(context, state, "Sent"));

            app.MapGet("/api/core/message/{id}", (HttpContext context, string id) =>
            {
                var message = Mailbox(context, state).FirstOrDefault(m => (string)m["Id"] == id);
                return message == null ? Http.NotFound("The message") : Http.Json(Wire(message));
            });

            app.MapPut("/api/core/message/{id}/MarkAsRead", (HttpContext context, string id) =>
            {
                var message = Mailbox(context, state).FirstOrDefault(m => (string)m["Id"] == id);
                if (message == null)
                    return Http.NotFound("The message");
                if ((string)message["Folder"] == "Unread")
                    message["Folder"] = "Read";
                message["Isread"] = true;
                return Http.Json(Wire(message));
            });

            app.MapGet("/api/core/messages/AvailableRecipients", (HttpContext context) =>
            {
                var me = (string)Http.User(context)["ContactId"];
                return Http.Json(new JArray(state.Records("Users").Where(u => (string)u["ContactId"] != me).Select(u => new JObject
                {
                    ["Id"] = u["ContactId"],
                    ["ContactGuid"] = u["ContactId"],
                    ["ContactId"] = u["UserId"],
                    ["LastName"] = u["LastName"],
                    ["FirstName"] = u["FirstName"],
                    ["Username"] = u["Username"],
                    ["Role"] = u["Role"],
                    ["FullName"] = ServerState.FullName(u),
                    ["OrganzitionId"] = state.Facility["OrganizationId"].ToString(),
                    ["OrganizationName"] = state.Facility["OrganizationName"]
                })));
            });

            app.MapPost("/api/core/Message", async (HttpContext context) =>
            {
                var sender = Http.User(context);
                var post = await Http.ReadJson(context.Request);
                var recipients = (post["To"] as JArray ?? new JArray()).Select(t => state.UserByContact((string)t)).ToList();
                if (recipients.Count == 0 || recipients.Any(r => r == null))
                    return Http.ModelState(("message.To", "Every recipient must be a user of the facility."));
                if (string.IsNullOrWhiteSpace((string)post["Subject"]))
                    return Http.ModelState(("message.Subject", "The subject is required."));

                var now = state.LocalNow();
                var thread = ServerState.NewId();
                JObject Copy(JObject owner, string folder) => new JObject
                {
                    ["Owner"] = owner["ContactId"],
                    ["Folder"] = folder,
                    ["Id"] = ServerState.NewId(),
                    ["From"] = ServerState.FullName(sender),
                    ["To"] = string.Join("; ", recipients.Select(ServerState.FullName)),
                    ["RecipientList"] = string.Join(";", recipients.Select(r => (string)r["ContactId"])),
                    ["Subject"] = post["Subject"],
                    ["Body"] = post["Message"],
                    ["Priority"] = (bool?)post["IsUrgent"] == true ? 4 : 1,
                    ["DateSent"] = now,
                    ["DateRecieved"] = folder == "Sent" ? null : now,
                    ["Isread"] = false,
                    ["MultipleRecipients"] = recipients.Count > 1,
                    ["ThreadGuid"] = thread,
                    ["ThreadSeqNo"] = 1
                };

                var messages = state.List("Messages");
                foreach (var recipient in recipients.Distinct())
                    messages.Add(Copy(recipient, "Unread"));
                messages.Add(Copy(sender, "Sent"));
                return Http.Json(new JObject { ["Message"] = "Sent" });
            });
        }

        static IEnumerable<JObject> Mailbox(HttpContext context, ServerState state)
        {
            var me = (string)Http.User(context)["ContactId"];
            return state.Records("Messages").Where(m => (string)m["Owner"] == me);
        }

        static IResult Folder(HttpContext context, ServerState state, string folder) =>
            Http.Paged(context, Mailbox(context, state)
                .Where(m => (string)m["Folder"] == folder)
                .OrderByDescending(m => (string)m["DateSent"], StringComparer.Ordinal)
                .Select(Wire));

        /// <summary>
        /// The message as the client reads it, without the mailbox it is kept in.
        /// </summary>
        static JObject Wire(JObject message)
        {
            var wire = new JObject(message);
            wire.Remove("Owner");
            wire.Remove("Folder");
            return wire;
        }
    }
}
