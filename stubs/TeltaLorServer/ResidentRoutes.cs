// Stand-in for the TeltaLor web API's resident routes and its patient-task (TeltaLor.PatientTasks)
// and chart-note (TeltaLor.ChartNotes) modules, plus the password reset of a facility user.
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace TeltaLorServer
{
    public static class ResidentRoutes
    {
        public static void Map(WebApplication app, ServerState state)
        {
            app.MapGet("/api/core/patients", () =>
                Http.Json(new JArray(state.Records("Residents").Select(r => new JObject
                {
                    ["ResidentId"] = r["PatientGuid"],
                    ["LastName"] = r["LastName"],
                    ["FirstName"] = r["FirstName"],
                    ["NickName"] = r["NickName"],
                    ["RoomNumber"] = r["RoomNumber"],
                    ["ThumbNailPhoto"] = r["ThumbNailPhoto"],
                    ["DateOfBirth"] = r["DateOfBirth"]
                }))));

            app.MapGet("/api/core/patient", (string id) =>
            {
                var resident = state.Find("Residents", "PatientGuid", id);
                return resident == null ? Http.NotFound("The resident") : Http.Json(resident);
            });

            // The photo is kept, and serves as the resident's thumbnail too.
            app.MapPut("/api/core/patientphoto", async (HttpContext context) =>
            {
                var photo = await Http.ReadJson(context.Request);
                var resident = state.Find("Residents", "PatientGuid", (string)photo["PatientGUID"]);
                if (resident == null)
                    return Http.NotFound("The resident");
                if (string.IsNullOrEmpty((string)photo["Photo"]))
                    return Http.ModelState(("photo.Photo", "The photo is required."));
                resident["PhotoBase64"] = photo["Photo"];
                resident["ThumbNailPhoto"] = photo["Photo"];
                return Http.Json(resident);
            });

            app.MapGet("/api/patienttasks/organization", () =>
                Http.Json(new JArray(state.Records("PatientTasks").Select(t =>
                {
                    var resident = state.Find("Residents", "PatientGuid", (string)t["PatientId"]);
                    return new JObject
                    {
                        ["Id"] = t["Id"],
                        ["Name"] = t["Name"],
                        ["Description"] = t["Description"],
                        ["IsPRNFollowup"] = t["IsPRNFollowup"],
                        ["IsComplete"] = t["IsComplete"],
                        ["CompletedResults"] = t["CompletedResults"],
                        ["PatientId"] = t["PatientId"],
                        ["CartId"] = resident["CartGUID"],
                        ["AltCartId"] = resident["TreatmentCartGuid"],
                        ["ScheduledDateTime"] = t["ScheduledDateTime"],
                        ["PatientLastName"] = resident["LastName"],
                        ["PatientFirstName"] = resident["FirstName"]
                    };
                }))));

            app.MapGet("/api/patienttasks/patient/{id}", (string id) =>
                Http.Json(new JArray(state.Records("PatientTasks").Where(t => string.Equals((string)t["PatientId"], id, StringComparison.OrdinalIgnoreCase)))));

            app.MapGet("/api/patienttasks/prnresultcodes", () => Http.Json(state.List("PRNResultCodes")));

            app.MapPut("/api/patienttasks/complete", async (HttpContext context) =>
            {
                var complete = await Http.ReadJson(context.Request);
                var task = state.Find("PatientTasks", "Id", (string)complete["Id"]);
                if (task == null)
                    return Http.NotFound("The task");
                if ((bool)task["IsPRNFollowup"] && string.IsNullOrWhiteSpace((string)complete["CompleteResults"]))
                    return Http.ModelState(("model.CompleteResults", "A PRN follow-up needs a result."));
                var user = Http.User(context);
                task["IsComplete"] = true;
                task["CompletedResults"] = complete["CompleteResults"];
                task["CompletedDateTime"] = complete["CompletedDateTime"];
                task["CompletedByContactGUID"] = user["ContactId"];
                task["CompletedBy"] = ServerState.FullName(user);
                task["LastModifiedUserId"] = user["UserGuid"];
                return Http.Json(task);
            });

            app.MapGet("/api/chartnotes/categories", () => Http.Json(state.List("ChartNoteCategories")));

            app.MapGet("/api/chartnotes/patient/{id}", (string id) =>
                Http.Json(new JArray(state.Records("ChartNotes").Where(n => string.Equals((string)n["PatientGUID"], id, StringComparison.OrdinalIgnoreCase)))));

            app.MapPost("/api/chartnotes", async (HttpContext context) =>
            {
                var post = await Http.ReadJson(context.Request);
                var category = state.Find("ChartNoteCategories", "Id", (string)post["ChartNoteCategoryGUID"]);
                if (category == null)
                    return Http.ModelState(("model.ChartNoteCategoryGUID", "The category is required."));
                if (string.IsNullOrWhiteSpace((string)post["NoteText"]))
                    return Http.ModelState(("model.NoteText", "The note is required."));
                var user = Http.User(context);
                var note = new JObject
                {
                    ["Id"] = ServerState.NewId(),
                    ["PatientGUID"] = post["PatientGUID"],
                    ["CategoryId"] = category["Id"],
                    ["CategoryTitle"] = category["Title"],
                    ["Note"] = post["NoteText"],
                    ["ContactGUID"] = user["ContactId"],
                    ["ContactName"] = ServerState.FullName(user),
                    ["EnteredDateTime"] = post["EnteredDateTime"],
                    ["EventDateTime"] = post["EventDateTime"],
                    ["IsModified"] = false
                };
                state.List("ChartNotes").Add(note);
                return Http.Json(note);
            });

            app.MapPut("/api/chartnotes", async (HttpContext context) =>
            {
                var put = await Http.ReadJson(context.Request);
                var note = state.Find("ChartNotes", "Id", (string)put["Id"]);
                var category = state.Find("ChartNoteCategories", "Id", (string)put["ChartNoteCategoryGUID"]);
                if (note == null)
                    return Http.NotFound("The chart note");
                if (category == null || string.IsNullOrWhiteSpace((string)put["NoteText"]))
                    return Http.ModelState(("model.NoteText", "The category and the note are required."));
                note["CategoryId"] = category["Id"];
                note["CategoryTitle"] = category["Title"];
                note["Note"] = put["NoteText"];
                note["EventDateTime"] = put["EventDateTime"];
                note["IsModified"] = true;
                return Http.Json(note);
            });

            app.MapPut("/api/core/passwordreset", async (HttpContext context) =>
            {
                var reset = await Http.ReadJson(context.Request);
                var user = state.UserByContact((string)reset["ContactId"]);
                if (user == null)
                    return Http.NotFound("The user");
                var password = (string)reset["NewPassword"];
                if (!ShellRoutes.IsComplex(password))
                    return Http.ModelState(("model.NewPassword", ShellRoutes.ComplexityRule));
                user["Password"] = password;
                return Http.Json("The password of " + ServerState.FullName(user) + " has been reset.");
            });
        }
    }
}
