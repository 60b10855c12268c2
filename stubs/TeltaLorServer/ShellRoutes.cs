// Stand-in for the TeltaLor web API's account and shell routes: login and logout, the session check,
// password change and complexity, carts, item counts, application error logging, device tokens and
// a diagnostics route that fails with HTTP 500.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace TeltaLorServer
{
    public static class ShellRoutes
    {
        internal const string ComplexityRule = "The password must be at least 8 characters long and contain a letter and a digit.";

        public static void Map(WebApplication app, ServerState state)
        {
            app.MapPost("/api/login", async (HttpContext context) =>
            {
                var login = await Http.ReadJson(context.Request);
                var user = state.UserByName((string)login["UserName"]);
                if (user == null || (string)user["Password"] != (string)login["Password"])
                    return Http.Json(new JObject { ["ResultType"] = "FailedPasswordLoginResult" });

                var token = state.IssueToken((string)user["Username"]);
                context.Response.Headers.Append("Set-Cookie", ".ASPXAUTH=" + token + "; path=/; HttpOnly");
                return Http.Json(new JObject
                {
                    ["AuthToken"] = token,
                    ["ReturnUrl"] = null,
                    ["ResultType"] = "SuccessfullLoginResult",
                    ["UserInfo"] = UserInfo(state, user)
                });
            });

            app.MapGet("/api/core/account/apilogout", (HttpContext context) =>
            {
                state.EndToken(context.Request.Cookies[".ASPXAUTH"]);
                return Http.Json(new JObject { ["Message"] = "Logged out" });
            });

            app.MapGet("/api/core/versions", () => Http.Json(new JObject { ["Api"] = "1.0" }));

            app.MapGet("/api/core/user/validate/checkpasswordcomplexity", (string password) =>
                IsComplex(password) ? Http.Json(new JObject { ["Message"] = "OK" }) : Results.Text(new JObject { ["Message"] = ComplexityRule }.ToString(), "application/json", statusCode: 400));

            app.MapPost("/api/account/changepassword", async (HttpContext context) =>
            {
                var user = Http.User(context);
                var change = await Http.ReadJson(context.Request);
                var newPassword = (string)change["NewPassword"];
                if ((string)change["CurrentPassword"] != (string)user["Password"])
                    return Http.ModelState(("model.CurrentPassword", "The current password is incorrect."));
                if (newPassword != (string)change["NewPasswordConfirmation"])
                    return Http.ModelState(("model.NewPasswordConfirmation", "The new password and its confirmation do not match."));
                if (!IsComplex(newPassword))
                    return Http.ModelState(("model.NewPassword", ComplexityRule));

                user["Password"] = newPassword;
                user["ForcePasswordChange"] = false;
                user["LastPasswordChangeDate"] = state.LocalNow();
                return Http.Json("Your password has been changed.");
            });

            app.MapGet("/api/core/organizationcarts", () =>
                Http.Json(new JArray(state.Records("Carts").Select(c => new JObject(c) { ["OrganizationGuid"] = state.Facility["Guid"] }))));

            app.MapGet("/api/core/useritemcounts", (HttpContext context) =>
            {
                var me = (string)Http.User(context)["ContactId"];
                return Http.Json(new JObject
                {
                    ["Messages"] = state.Records("Messages").Count(m => (string)m["Owner"] == me && (string)m["Folder"] == "Unread"),
                    ["Notifications"] = state.Records("UserNotifications").Count(n => !(bool)n["Acknowledged"]),
                    ["Tasks"] = state.Records("OrganizationTasks").Count(t => !(bool)t["IsClosed"]),
                    ["Residents"] = state.Records("Residents").Count(),
                    ["PatientTasks"] = state.Records("PatientTasks").Count(t => !(bool)t["IsComplete"]),
                    ["FacilityUsers"] = state.Records("Users").Count()
                });
            });

            app.MapGet("/api/incidents/incidentcount", () =>
                Http.Json(new JObject { ["Count"] = state.Records("Incidents").Count(i => (string)i["Status"] != "Completed") }));

            app.MapPost("/api/core/ApplicationErrors", async (HttpContext context) =>
            {
                var error = await Http.ReadJson(context.Request);
                error["Username"] = Http.User(context)["Username"];
                state.LoggedEvents.Add(error);
                Console.WriteLine($"Application error logged from {error["Username"]}: {error["ErrorName"]}: {error["ErrorDescription"]}");
                return Http.Json(new JObject { ["Message"] = "Logged" });
            });

            app.MapPost("/api/core/devicetokens", async (HttpContext context) =>
            {
                var token = await Http.ReadJson(context.Request);
                token["Username"] = Http.User(context)["Username"];
                state.PushTokens.RemoveAll(t => (string)t["TeltaLorDeviceId"] == (string)token["TeltaLorDeviceId"]);
                state.PushTokens.Add(token);
                Console.WriteLine($"Device token of {token["Username"]} on {token["DeviceName"]} ({token["DeviceType"]}): {token["DeviceToken"]}");
                return Http.Json(new JObject { ["Message"] = "Saved" });
            });

            // Diagnostics: the route fails as a server fault does, and answers with the fault's
            // message, type and stack trace.
            app.MapGet("/api/core/diagnostics/http500", () =>
            {
                try
                {
                    throw new InvalidOperationException("A server error was generated for diagnostics.");
                }
                catch (Exception e)
                {
                    return Results.Text(new JObject
                    {
                        ["Message"] = "An error has occurred.",
                        ["ExceptionMessage"] = e.Message,
                        ["ExceptionType"] = e.GetType().FullName,
                        ["StackTrace"] = e.StackTrace
                    }.ToString(), "application/json", statusCode: 500);
                }
            });
        }

        internal static bool IsComplex(string password) =>
            password != null && password.Length >= 8 && Regex.IsMatch(password, "[A-Za-z]") && Regex.IsMatch(password, "[0-9]");

        /// <summary>
        /// The signed-in user's profile as the login answers it.
        /// </summary>
        static JObject UserInfo(ServerState state, JObject user)
        {
            var facility = new JObject
            {
                ["Guid"] = state.Facility["Guid"],
                ["OrganizationId"] = state.Facility["OrganizationId"],
                ["OrganizationName"] = state.Facility["OrganizationName"],
                ["OrganizationClassType"] = "Facility",
                ["City"] = state.Facility["City"],
                ["State"] = state.Facility["State"]
            };
            return new JObject
            {
                ["UserGuid"] = user["UserGuid"],
                ["UserId"] = user["UserId"],
                ["Username"] = user["Username"],
                ["FullName"] = ServerState.FullName(user),
                ["HomeOrganization"] = facility,
                ["CurrentFacility"] = facility.DeepClone(),
                ["UserOrganizationType"] = "Facility",
                ["TimezoneCode"] = state.Facility["TimezoneCode"],
                ["PermissionArray"] = user["PermissionArray"],
                ["Roles"] = new JArray(user["Role"]),
                ["RoleTitles"] = user["RoleTitles"],
                ["ForcePasswordChange"] = user["ForcePasswordChange"],
                ["LastPasswordChangeDate"] = user["LastPasswordChangeDate"],
                ["Locale"] = state.Facility["Locale"],
                ["ClockOffsetPeriod"] = null,
                ["ClockOffsetDate"] = null,
                ["ClockOffsetTime"] = null,
                ["ContactId"] = user["ContactId"],
                ["EmailAddress"] = user["EmailAddress"],
                ["Features"] = state.Facility["Features"]
            };
        }
    }
}
