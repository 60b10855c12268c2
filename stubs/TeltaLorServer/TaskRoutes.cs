// Stand-in for the TeltaLor web API's alert (user notification) and facility task routes, and the
// facility's user list. Alerts are acknowledged with an optional comment; tasks are assigned, and
// closed as completed with their data or with an exception.
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace TeltaLorServer
{
    public static class TaskRoutes
    {
        public static void Map(WebApplication app, ServerState state)
        {
            app.MapGet("/api/core/usernotifications", (HttpContext context) =>
                Http.Paged(context, state.Records("UserNotifications")
                    .Where(n => !(bool)n["Acknowledged"])
                    .OrderByDescending(n => (string)n["LastUpdatedDateTime"], StringComparer.Ordinal)));

            app.MapGet("/api/core/usernotifications/{id}", (HttpContext context, string id) =>
            {
                var notification = state.Find("UserNotifications", "Id", id);
                if (notification == null)
                    return Http.NotFound("The alert");
                if (notification["FirstViewedById"]?.Type is null or JTokenType.Null)
                {
                    var user = Http.User(context);
                    notification["FirstViewedById"] = user["ContactId"];
                    notification["FirstViewedByName"] = ServerState.FullName(user);
                }
                return Http.Json(notification);
            });

            app.MapPut("/api/core/usernotifications/{id}/acknowledge", async (HttpContext context, string id) =>
            {
                var notification = state.Find("UserNotifications", "Id", id);
                if (notification == null)
                    return Http.NotFound("The alert");
                var body = await Http.ReadJson(context.Request);
                var user = Http.User(context);
                var now = state.InstantNow();
                notification["Acknowledged"] = true;
                notification["AcknowledgedByUserId"] = user["ContactId"];
                notification["AcknowledgedByUserName"] = ServerState.FullName(user);
                notification["AcknowledgedDateTime"] = now;
                notification["AcknowledgeComment"] = body["Comment"];
                notification["LastUpdatedDateTime"] = now;
                notification["RowTimeStamp"] = now;
                return Http.Json(notification);
            });

            app.MapGet("/api/core/OrganizationTaskInstances", () =>
                Http.Json(new JArray(state.Records("OrganizationTasks").Where(t => !(bool)t["IsClosed"]))));

            app.MapGet("/api/core/OrganizationTaskInstance/{id}", (string id) =>
            {
                var task = state.Find("OrganizationTasks", "Id", id);
                return task == null ? Http.NotFound("The task") : Http.Json(task);
            });

            app.MapPut("/api/core/OrganizationTaskInstance/{id}/assign", async (HttpContext context, string id) =>
            {
                var task = state.Find("OrganizationTasks", "Id", id);
                if (task == null)
                    return Http.NotFound("The task");
                var body = await Http.ReadJson(context.Request);
                var assignee = state.UserByContact((string)body["AssignedToId"]);
                if (assignee == null)
                    return Http.ModelState(("model.AssignedToId", "The task can only be assigned to a user of the facility."));
                task["AssignedUserId"] = assignee["ContactId"];
                task["AssignedUser"] = ServerState.FullName(assignee);
                task["AssignedDateTime"] = state.LocalNow();
                return Http.Json(task);
            });

            app.MapPut("/api/core/OrganizationTaskInstance/{id}/close", async (HttpContext context, string id) =>
            {
                var task = state.Find("OrganizationTasks", "Id", id);
                if (task == null)
                    return Http.NotFound("The task");
                var body = await Http.ReadJson(context.Request);
                var completed = (bool)body["IsCompleted"];
                if (completed && (bool)task["IsResultRequired"] && string.IsNullOrWhiteSpace((string)body["Data"]))
                    return Http.ModelState(("model.Data", "The task requires a result."));
                if (!completed && string.IsNullOrWhiteSpace((string)body["Exception"]))
                    return Http.ModelState(("model.Exception", "A task closed as not completed needs an exception."));

                var user = Http.User(context);
                task["IsClosed"] = true;
                task["IsCompleted"] = completed;
                task["ClosedDateTime"] = state.LocalNow();
                task["ClosedUserId"] = user["ContactId"];
                task["ClosedUser"] = ServerState.FullName(user);
                if (completed)
                {
                    task["Data"] = body["Data"];
                    task["Note"] = body["Note"];
                    task["EarlyLateReason"] = body["EarlyLateReason"];
                }
                else
                {
                    task["Exception"] = body["Exception"];
                }
                return Http.Json(task);
            });

            // The facility's users, filtered as the query options say: home users of the facility,
            // terminated ones only when asked, and holders of any (or all) of the given permissions.
            app.MapPost("/api/core/FacilityUsers", async (HttpContext context) =>
            {
                var options = await Http.ReadJson(context.Request);
                var permissions = (options["Permissions"] as JArray ?? new JArray()).Select(p => (int)p).ToList();
                var requireAll = (bool?)options["RequireAllPermissions"] == true;
                var users = state.Records("Users").Where(u =>
                {
                    var rights = u["PermissionArray"].Select(p => (bool)p).ToList();
                    bool Holds(int right) => right >= 0 && right < rights.Count && rights[right];
                    return ((bool?)options["IncludeHome"] == true || (bool?)options["IncludeFacility"] == true)
                        && ((bool?)u["Terminated"] != true || (bool?)options["IncludeTerminated"] == true)
                        && (permissions.Count == 0 || (requireAll ? permissions.All(Holds) : permissions.Any(Holds)));
                });
                return Http.Json(new JArray(users.Select(u => new JObject
                {
                    ["Id"] = u["ContactId"],
                    ["FirstName"] = u["FirstName"],
                    ["LastName"] = u["LastName"],
                    ["Role"] = u["Role"],
                    ["OrganizationId"] = state.Facility["Guid"],
                    ["OrganizationName"] = state.Facility["OrganizationName"]
                })));
            });
        }
    }
}
