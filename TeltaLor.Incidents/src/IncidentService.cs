/*
 * Wraps the incident module's remote API. Each async method packs its arguments into a
 * TeltaLorWebApiClientHttpParms, either as query-string ids or as a payload made by
 * CSJsonConvert.Serialize from a model. It then hands that to the stored client's Get, Post, Put
 * or Delete under ModuleName and an action string, and returns the client's typed result (nothing
 * for the contact delete). Two lookup lists, incident types and contact results, are built locally
 * with no network call. The contact-result list also drives validation: creating or updating a
 * patient contact first checks its Result against that list and throws ModelStateException before
 * any request is sent.
 */
using TeltaLor.Client;
using TeltaLor.Client.Common;
using TeltaLor.Client.Exceptions;
using TeltaLor.Client.Models;
using TeltaLor.Incidents.Models.Domain;
using TeltaLor.Incidents.Models.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TeltaLor.Incidents.Enumerations;

namespace TeltaLor.Incidents
{
	public class IncidentService : ApiServiceBase, IIncidentService
	{
        /// <summary>
        /// Keeps the client that every remote call below goes through; with a null client each of
        /// those calls would throw a NullReferenceException when it dereferences it.
        /// </summary>
        public IncidentService(ITeltaLorWebApiClient client) : base()
        {
            _client = client;
        }

        /// <summary>
        /// Posts the whole link record as the payload, so its incident and patient ids travel
        /// inside the body rather than in the query string.
        /// </summary>
        public async Task<IncidentPatient> AddAffectedPatientToIncident(IncidentPatient incidentPatientModel)
        {
            //Create the request
            var parameters = new TeltaLorWebApiClientHttpParms
            {
                Payload = CSJsonConvert.Serialize(incidentPatientModel)
            };

            //Add the patient to the incident
            return await _client.Post<IncidentPatient>(ModuleName, "AddAffectedPatientToIncident", parameters);
        }


		/// <summary>
		/// Witness statements are posted as a whole IncidentWitness; UpdateWitnessStatement sends
		/// the same shape with Put.
		/// </summary>
		public async Task<IncidentWitness> AddWitnessStatement(IncidentWitness witnessModel)
        {
            //Create the request
            var parameters = new TeltaLorWebApiClientHttpParms
            {
                Payload = CSJsonConvert.Serialize(witnessModel)
            };

            //Add the witness statement
            return await _client.Post<IncidentWitness>(ModuleName, "AddWitnessStatement", parameters);
        }

		/// <summary>
		/// Returns the Incident the client gives back rather than the object passed in.
		/// </summary>
		public async Task<Incident> CreateIncident(Incident incidentModel)
        {
            //Create the request
            var parameters = new TeltaLorWebApiClientHttpParms
            {
                Payload = CSJsonConvert.Serialize(incidentModel)
            };

            //Create the new incident
            return await _client.Post<Incident>(ModuleName, "CreateIncident", parameters);
        }

		/// <summary>
		/// Id-only calls such as this one send the Guid as an "id" query-string value in its
		/// default hyphenated 36-character form, with no payload.
		/// </summary>
		public async Task<Incident> DeleteIncident(Guid incidentId)
        {
            //Create the request
            var parameters = new TeltaLorWebApiClientHttpParms
            {
                QuerystringParams = new Dictionary<string, string>
                {
                    { "id", incidentId.ToString() }
                }
            };

            //Delete the incident
            return await _client.Delete<Incident>(ModuleName, "DeleteIncident", parameters);
        }


		/// <summary>
		/// Returns the IncidentDetail aggregate rather than a bare Incident; its lists hold the
		/// related records.
		/// </summary>
		public async Task<IncidentDetail> GetIncident(Guid incidentId)
        {
            //Create the request
            var parameters = new TeltaLorWebApiClientHttpParms
            {
                QuerystringParams = new Dictionary<string, string>
                {
                    { "id", incidentId.ToString() }
                }
            };

            //Get the incident
            return await _client.Get<IncidentDetail>(ModuleName, "GetIncident", parameters);
        }

		/// <summary>
		/// Sends no parameters at all, so the request itself names no organization.
		/// </summary>
		public async Task<List<Incident>> GetOrganizationIncidents()
        {
            //Get the incidents
            return await _client.Get<List<Incident>>(ModuleName, "GetOrganizationIncidents");
        }

		/// <summary>
		/// The query key is "id" here too, though the value is a patient id rather than an incident
		/// id.
		/// </summary>
		public async Task<List<Incident>> GetPatientIncidents(Guid patientId)
        {
            //Create the request
            var parameters = new TeltaLorWebApiClientHttpParms
            {
                QuerystringParams = new Dictionary<string, string>
                {
                    { "id", patientId.ToString() }
                }
            };            

            //Get the incidents
            return await _client.Get<List<Incident>>(ModuleName, "GetPatientIncidents", parameters);
        }

		public async Task<List<IncidentPatientDetail>> GetPatientsForIncident(Guid incidentId)
        {
            //Create the request
            var parameters = new TeltaLorWebApiClientHttpParms
            {
                QuerystringParams = new Dictionary<string, string>
                {
                    { "id", incidentId.ToString() }
                }
            };

            //Get the patients
            return await _client.Get<List<IncidentPatientDetail>>(ModuleName, "GetPatientsForIncident", parameters);
        }

		public async Task<List<IncidentWitness>> GetWitnessStatements(Guid incidentId)
        {
            //Create the request
            var parameters = new TeltaLorWebApiClientHttpParms
            {
                QuerystringParams = new Dictionary<string, string>
                {
                    { "id", incidentId.ToString() }
                }
            };

            //Get the witness statements
            return await _client.Get<List<IncidentWitness>>(ModuleName, "GetWitnessStatements", parameters);
        }

		/// <summary>
		/// Takes the id of the incident-patient link record, not the patient's own id; the action
		/// string sent is RemoveAffectedPatientOnIncident, and that string, not this method's name,
		/// is what the client addresses.
		/// </summary>
		public async Task<IncidentPatient> RemoveAffectedPatientFromIncident(Guid incidentPatientId)
        {
            //Create the request
            var parameters = new TeltaLorWebApiClientHttpParms
            {
                QuerystringParams = new Dictionary<string, string>
                {
                    { "id", incidentPatientId.ToString() }
                }
            };

            //Remove the patient
            return await _client.Delete<IncidentPatient>(ModuleName, "RemoveAffectedPatientOnIncident", parameters);
        }

		/// <summary>
		/// The action string sent is DeleteWitnessStatement, so renaming this method leaves the
		/// request unchanged.
		/// </summary>
		public async Task<IncidentWitness> RemoveWitnessStatement(Guid witnessStatementId)
        {
            //Create the request
            var parameters = new TeltaLorWebApiClientHttpParms
            {
                QuerystringParams = new Dictionary<string, string>
                {
                    { "id", witnessStatementId.ToString() }
                }
            };

            //Delete the witness statement
            return await _client.Delete<IncidentWitness>(ModuleName, "DeleteWitnessStatement", parameters);
        }

		/// <summary>
		/// Uses Put rather than Post and sends the full model as the payload with no id in the
		/// query string, so any id travels only inside the model.
		/// </summary>
		public async Task<IncidentPatient> UpdateAffectedPatientOnIncident(IncidentPatient incidentPatientnModel)
        {
            //Create the request
            var parameters = new TeltaLorWebApiClientHttpParms
            {
                Payload = CSJsonConvert.Serialize(incidentPatientnModel)
            };

            //Update the patient
            return await _client.Put<IncidentPatient>(ModuleName, "UpdateAffectedPatientOnIncident", parameters);
        }

        public async Task<Incident> UpdateIncident(Incident incidentModel)
        {
            //Create the request
            var parameters = new TeltaLorWebApiClientHttpParms
            {
                Payload = CSJsonConvert.Serialize(incidentModel)
            };

            //Update the incident
            return await _client.Put<Incident>(ModuleName, "UpdateIncident", parameters);
        }

        public async Task<IncidentWitness> UpdateWitnessStatement(IncidentWitness witnessModel)
        {
            //Create the request
            var parameters = new TeltaLorWebApiClientHttpParms
            {
                Payload = CSJsonConvert.Serialize(witnessModel)
            };

            //Update the witness statement
            return await _client.Put<IncidentWitness>(ModuleName, "UpdateWitnessStatement", parameters);
        }


        /// <summary>
        /// Builds the type list locally with no network call; a new list is made on each call, so
        /// callers may change it without affecting later calls. Name is the key form and Label the
        /// display text, e.g. Name "Injury" shows as "Injury (non-fall)".
        /// </summary>
        public List<Common.IncidentType> GetIncidentTypes()
        {
            var returnValue = new List<Common.IncidentType>();
            returnValue.Add(new Common.IncidentType { Name = "Fall", Label = "Fall" });
            returnValue.Add(new Common.IncidentType { Name = "Injury", Label = "Injury (non-fall)" });
            returnValue.Add(new Common.IncidentType { Name = "MedicationError", Label = "Medication Error" });
            returnValue.Add(new Common.IncidentType { Name = "General", Label = "General" });
            returnValue.Add(new Common.IncidentType { Name = "Elopement", Label = "Elopement" });
            returnValue.Add(new Common.IncidentType { Name = "ResidentViolence", Label = "Resident on Resident Violence" });
            returnValue.Add(new Common.IncidentType { Name = "FacilityWide", Label = "Facility Wide Incident (fire, flood, etc)" });
            returnValue.Add(new Common.IncidentType { Name = "Abuse", Label = "Abuse" });

            return returnValue;
        }

        /// <summary>
        /// Fixed set of accepted contact results, rebuilt on each call; the validator reads it, so
        /// adding a string here widens what create and update accept.
        /// </summary>
        public List<string> GetIncidentContactValidResults()
        {
            return new List<string> { "Completed Phone Call", "Left Voicemail", "No Answer", "Sent Text Message" };
        }

        /// <summary>
        /// Unlike the other lookups this sends two named query keys, incidentId and
        /// incidentPatientId, so both ids go in the same request.
        /// </summary>
        public async Task<List<IncidentPatientContact>> GetIncidentPatientContacts(Guid incidentId, Guid incidentPatientId)
        {
            var parameters = new TeltaLorWebApiClientHttpParms
            {
                QuerystringParams = new Dictionary<string, string> {
                    { "incidentId", incidentId.ToString() },
                    { "incidentPatientId", incidentPatientId.ToString() }
                }
            };

            return await _client.Get<List<IncidentPatientContact>>(ModuleName, "GetIncidentPatientContacts", parameters);
        }

        /// <summary>
        /// postModel must be non-null, since its Result is read before anything else; an invalid
        /// Result throws before any request is built.
        /// </summary>
        public async Task<IncidentPatientContact> CreateIncidentPatientContact(IncidentPatientContactApiModel postModel)
        {
            ValidateIncidentPatientContactResult( postModel.Result);

            var parameters = new TeltaLorWebApiClientHttpParms
            {
                Payload = CSJsonConvert.Serialize(postModel),
            };

            return await _client.Post<IncidentPatientContact>(ModuleName, "CreateIncidentPatientContact", parameters);
        }

        /// <summary>
        /// The API model has no Id, so the record to update is named by the id query value while
        /// the fields go in the payload; validation runs first, as in create.
        /// </summary>
        public async Task<IncidentPatientContact> UpdateIncidentPatientContact(Guid id, IncidentPatientContactApiModel putModel)
        {
            ValidateIncidentPatientContactResult(putModel.Result);
            var parameters = new TeltaLorWebApiClientHttpParms
            {
                QuerystringParams = new Dictionary<string, string> {
                    { "id", id.ToString() },
                },
                Payload = CSJsonConvert.Serialize(putModel),
            };
            return await _client.Put<IncidentPatientContact>(ModuleName, "UpdateIncidentPatientContact", parameters);
        }

        /// <summary>
        /// Uses the untyped Delete overload and returns no record, unlike the other delete calls.
        /// </summary>
        public async Task DeleteIncidentPatientContact(Guid incidentPatientContactId)
        {
            var parameters = new TeltaLorWebApiClientHttpParms
            {
                QuerystringParams = new Dictionary<string, string> {
                    { "id", incidentPatientContactId.ToString() }
                }
            };

            await _client.Delete(ModuleName, "DeleteIncidentPatientContact", parameters);
        }

        /// <summary>
        /// Throws ModelStateException unless result matches an entry from
        /// GetIncidentContactValidResults, ignoring case under the current culture. For example
        /// "left voicemail" passes as "Left Voicemail", while "Emailed" throws.
        /// </summary>
        private void ValidateIncidentPatientContactResult(string result)
        {
            var validResults = GetIncidentContactValidResults();
            var match = validResults.Where(r => r.Equals(result, StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
            // A null result also ends here: no entry equals null, so match stays null and the
            // message shows an empty value after the colon.
            if (null == match)
            {
                throw new ModelStateException("Invalid Value for the Result Property: " + result);
            }
        }
    }
}
