// Stand-in for the TeltaLor web API's incidents module (TeltaLor.Incidents): incidents, the
// residents on them with their injuries and the people contacted, and witness statements.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace TeltaLorServer
{
    public static class IncidentRoutes
    {
        public static void Map(WebApplication app, ServerState state)
        {
            app.MapGet("/api/incidents", () => Http.Json(state.List("Incidents")));

            app.MapGet("/api/incidents/patient/{id:guid}", (Guid id) =>
                Http.Json(new JArray(state.Records("Incidents").Where(i =>
                    state.Records("IncidentPatients").Any(p => Same(p["IncidentId"], i["Id"]) && Same(p["PatientId"], id))))));

            app.MapGet("/api/incidents/{id:guid}", (Guid id) =>
            {
                var incident = state.Find("Incidents", "Id", id.ToString());
                if (incident == null)
                    return Http.NotFound("The incident");
                return Http.Json(new JObject
                {
                    ["Incident"] = incident,
                    ["ActionRequests"] = new JArray(),
                    ["History"] = new JArray(),
                    ["Notes"] = new JArray(),
                    ["Patients"] = PatientDetails(state, id),
                    ["Witnesses"] = new JArray(Witnesses(state, id)),
                    ["MedicationErrors"] = new JArray()
                });
            });

            app.MapPost("/api/incidents", async (HttpContext context) =>
            {
                var incident = await Http.ReadJson(context.Request);
                if (string.IsNullOrWhiteSpace((string)incident["Title"]))
                    return Http.ModelState(("model.Title", "The title is required."));
                incident["Id"] = ServerState.NewId();
                incident["OrganizationId"] = state.Facility["Guid"];
                if (incident["ReportedBy"]?.Type is null or JTokenType.Null)
                    incident["ReportedBy"] = Http.User(context)["ContactId"];
                incident["Number"] = state.Records("Incidents").Select(i => (int)i["Number"]).DefaultIfEmpty(0).Max() + 1;
                if (string.IsNullOrEmpty((string)incident["Status"]))
                    incident["Status"] = "In Progress";
                state.List("Incidents").Add(incident);
                return Http.Json(incident);
            });

            app.MapPut("/api/incidents", async (HttpContext context) =>
            {
                var changed = await Http.ReadJson(context.Request);
                var incident = state.Find("Incidents", "Id", (string)changed["Id"]);
                if (incident == null)
                    return Http.NotFound("The incident");
                if (string.IsNullOrWhiteSpace((string)changed["Title"]))
                    return Http.ModelState(("model.Title", "The title is required."));
                changed["Number"] = incident["Number"];
                changed["OrganizationId"] = incident["OrganizationId"];
                incident.Replace(changed);
                return Http.Json(changed);
            });

            app.MapDelete("/api/incidents/{id:guid}", (Guid id) =>
            {
                var incident = state.Find("Incidents", "Id", id.ToString());
                if (incident == null)
                    return Http.NotFound("The incident");
                incident.Remove();
                foreach (var patient in state.Records("IncidentPatients").Where(p => Same(p["IncidentId"], id)).ToList())
                    patient.Remove();
                foreach (var witness in Witnesses(state, id).ToList())
                    witness.Remove();
                return Http.Json(incident);
            });

            app.MapGet("/api/incidents/{id:guid}/patients", (Guid id) => Http.Json(PatientDetails(state, id)));

            app.MapPost("/api/incidents/patients", async (HttpContext context) =>
            {
                var patient = await Http.ReadJson(context.Request);
                if (state.Find("Residents", "PatientGuid", (string)patient["PatientId"]) == null)
                    return Http.ModelState(("model.PatientId", "The resident was not found."));
                patient["Id"] = ServerState.NewId();
                state.List("IncidentPatients").Add(patient);
                return Http.Json(patient);
            });

            app.MapPut("/api/incidents/patients", async (HttpContext context) =>
            {
                var changed = await Http.ReadJson(context.Request);
                var patient = state.Find("IncidentPatients", "Id", (string)changed["Id"]);
                if (patient == null)
                    return Http.NotFound("The resident on the incident");
                patient.Replace(changed);
                return Http.Json(changed);
            });

            app.MapDelete("/api/incidents/patients/{id:guid}", (Guid id) =>
            {
                var patient = state.Find("IncidentPatients", "Id", id.ToString());
                if (patient == null)
                    return Http.NotFound("The resident on the incident");
                patient.Remove();
                return Http.Json(patient);
            });

            app.MapGet("/api/incidents/{id:guid}/witnesses", (Guid id) => Http.Json(new JArray(Witnesses(state, id))));

            app.MapPost("/api/incidents/witnesses", async (HttpContext context) =>
            {
                var witness = await Http.ReadJson(context.Request);
                if (string.IsNullOrWhiteSpace((string)witness["Witness"]))
                    return Http.ModelState(("model.Witness", "The witness is required."));
                witness["Id"] = ServerState.NewId();
                state.List("IncidentWitnesses").Add(witness);
                return Http.Json(witness);
            });

            app.MapPut("/api/incidents/witnesses", async (HttpContext context) =>
            {
                var changed = await Http.ReadJson(context.Request);
                var witness = state.Find("IncidentWitnesses", "Id", (string)changed["Id"]);
                if (witness == null)
                    return Http.NotFound("The witness statement");
                witness.Replace(changed);
                return Http.Json(changed);
            });

            app.MapDelete("/api/incidents/witnesses/{id:guid}", (Guid id) =>
            {
                var witness = state.Find("IncidentWitnesses", "Id", id.ToString());
                if (witness == null)
                    return Http.NotFound("The witness statement");
                witness.Remove();
                return Http.Json(witness);
            });

            app.MapGet("/api/incidents/{incidentId:guid}/patients/{incidentPatientId:guid}/contacts", (Guid incidentId, Guid incidentPatientId) =>
                Http.Json(new JArray(PeopleContacted(state, incidentPatientId))));

            app.MapPost("/api/incidents/patientcontacts", async (HttpContext context) =>
            {
                var model = await Http.ReadJson(context.Request);
                var contact = state.Find("Contacts", "Id", (string)model["ContactId"]);
                if (contact == null)
                    return Http.ModelState(("model.ContactId", "The contact was not found."));
                var contacted = new JObject
                {
                    ["Id"] = ServerState.NewId(),
                    ["IncidentPatientId"] = model["IncidentPatientId"],
                    ["IsDeleted"] = false
                };
                Apply(contacted, contact, model);
                state.List("IncidentPatientContacts").Add(contacted);
                return Http.Json(contacted);
            });

            app.MapPut("/api/incidents/patientcontacts/{id:guid}", async (HttpContext context, Guid id) =>
            {
                var model = await Http.ReadJson(context.Request);
                var contacted = state.Find("IncidentPatientContacts", "Id", id.ToString());
                var contact = state.Find("Contacts", "Id", (string)model["ContactId"]);
                if (contacted == null)
                    return Http.NotFound("The person contacted");
                if (contact == null)
                    return Http.ModelState(("model.ContactId", "The contact was not found."));
                Apply(contacted, contact, model);
                return Http.Json(contacted);
            });

            app.MapDelete("/api/incidents/patientcontacts/{id:guid}", (Guid id) =>
            {
                var contacted = state.Find("IncidentPatientContacts", "Id", id.ToString());
                if (contacted == null)
                    return Http.NotFound("The person contacted");
                contacted["IsDeleted"] = true;
                return Http.Json(contacted);
            });
        }

        static bool Same(JToken token, object id) => string.Equals((string)token, id?.ToString(), StringComparison.OrdinalIgnoreCase);

        static IEnumerable<JObject> Witnesses(ServerState state, Guid incidentId) =>
            state.Records("IncidentWitnesses").Where(w => Same(w["IncidentId"], incidentId));

        static IEnumerable<JObject> PeopleContacted(ServerState state, object incidentPatientId) =>
            state.Records("IncidentPatientContacts").Where(c => Same(c["IncidentPatientId"], incidentPatientId) && !(bool)c["IsDeleted"]);

        /// <summary>
        /// A person contacted carries the contact's names and kind beside what the model says.
        /// </summary>
        static void Apply(JObject contacted, JObject contact, JObject model)
        {
            contacted["ContactId"] = contact["Id"];
            contacted["DisplayName"] = contact["DisplayName"];
            contacted["FirstName"] = contact["FirstName"];
            contacted["LastName"] = contact["LastName"];
            contacted["Specialty"] = contact["Description"];
            contacted["ContactType"] = contact["ContactType"];
            contacted["Result"] = model["Result"];
            contacted["Notes"] = model["Notes"];
            contacted["OccurredDateTime"] = model["OccurredDateTime"];
        }

        /// <summary>
        /// The residents on an incident, each with the resident's facts, injuries, the people
        /// contacted and the emergency-room location its contact reference names.
        /// </summary>
        static JArray PatientDetails(ServerState state, Guid incidentId) =>
            new JArray(state.Records("IncidentPatients").Where(p => Same(p["IncidentId"], incidentId)).Select(p =>
            {
                var resident = state.Find("Residents", "PatientGuid", (string)p["PatientId"]);
                var reference = state.Find("ContactReferences", "Id", (string)p["LocationContactReferenceId"]);
                var location = reference == null ? null : state.Find("Contacts", "Id", (string)reference["ContactId"]);
                return new JObject
                {
                    ["Patient"] = p,
                    ["Injuries"] = new JArray(state.Records("IncidentPatientInjuries").Where(i => Same(i["IncidentPatientId"], p["Id"]))),
                    ["ResidentInfo"] = new JObject
                    {
                        ["PatientId"] = resident["PatientGuid"],
                        ["FirstName"] = resident["FirstName"],
                        ["LastName"] = resident["LastName"],
                        ["DateOfBirth"] = resident["DateOfBirth"],
                        ["Gender"] = (string)resident["Gender"] == "Male" ? 1 : 0,
                        ["Room"] = resident["RoomNumber"],
                        ["Allergies"] = resident["Allergies"],
                        ["Diagnoses"] = resident["Diagnoses"],
                        ["Physician"] = null,
                        ["OrganizationId"] = state.Facility["Guid"],
                        ["AssessmentFlag"] = resident["AssessmentFlag"],
                        ["AssessmentReason"] = resident["AssessmentReason"],
                        ["ArrivalDate"] = resident["AdmitDate"],
                        ["FullName"] = resident["FirstName"] + " " + resident["LastName"],
                        ["PhotoUrl"] = null
                    },
                    ["ERLocation"] = location == null ? null : new JObject
                    {
                        ["Id"] = location["Id"],
                        ["NPI"] = null,
                        ["Description"] = location["Description"],
                        ["LastName"] = location["LastName"],
                        ["FirstName"] = location["FirstName"],
                        ["DisplayName"] = location["DisplayName"],
                        ["IsActive"] = true,
                        ["IsShared"] = location["IsShared"],
                        ["PrimaryEmailId"] = null,
                        ["CreatedDateTime"] = reference["CreatedDateTime"],
                        ["LastModifiedDateTime"] = reference["CreatedDateTime"]
                    },
                    ["PeopleContacted"] = new JArray(PeopleContacted(state, p["Id"]))
                };
            }));
    }
}
