using TeltaLor.Incidents.Common;
using TeltaLor.Incidents.Enumerations;
using TeltaLor.Incidents.Models.Domain;
using TeltaLor.Incidents.Models.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TeltaLor.Incidents
{
    /// <summary>
    /// Contract for incident records within one organisation. The organisation itself is never
    /// passed in, so each implementation has to resolve it from its own context. Every read and
    /// write except the two list lookups is asynchronous. Each Add, Update and Remove returns the
    /// record it touched, and only DeleteIncidentPatientContact returns nothing.
    /// </summary>
    public interface IIncidentService
    {
        /// <summary>
        /// Gets a list of all the Incident Types
        /// </summary>
        /// <returns></returns>
        List<IncidentType> GetIncidentTypes();

        /// <summary>
        /// Get a list of all the incidents for an organization
        /// </summary>
        /// <returns></returns>
        Task<List<Incident>> GetOrganizationIncidents();

        /// <summary>
        /// Get a list of incidents for a particular patient
        /// </summary>
        /// <param name="patientId"></param>
        /// <returns></returns>
        Task<List<Incident>> GetPatientIncidents(Guid patientId);

        /// <summary>
        /// Get a list of all the patients affected for a specified incident.
        /// </summary>
        /// <param name="incidentId"></param>
        /// <returns></returns>
        Task<List<IncidentPatientDetail>> GetPatientsForIncident(Guid incidentId);

        /// <summary>
        /// Gets a specified incident by Id
        /// </summary>
        /// <param name="incidentId"></param>
        /// <returns></returns>
        Task<IncidentDetail> GetIncident(Guid incidentId);

        /// <summary>
        /// Create a new Incident in the Incident table.
        /// </summary>
        /// <param name="incidentModel"></param>
        /// <returns></returns>
        Task<Incident> CreateIncident(Incident incidentModel);

        /// <summary>
        /// Updates an existing Incident.
        /// </summary>
        /// <param name="incidentModel"></param>
        /// <returns></returns>
        Task<Incident> UpdateIncident(Incident incidentModel);

        /// <summary>
        /// Remove (Delete from DB) a specified incident.
        /// </summary>
        /// <param name="incidentId"></param>
        /// <returns></returns>
        Task<Incident> DeleteIncident(Guid incidentId);

        /// <summary>
        /// Create an entry linking a patient to an incident (IncidentPatient)
        /// </summary>
        /// <param name="incidentPatientnModel"></param>
        /// <returns></returns>
        Task<IncidentPatient> AddAffectedPatientToIncident(IncidentPatient incidentPatientnModel);

        /// <summary>
        /// Update the patient associated with an incident
        /// </summary>
        /// <param name="incidentPatientnModel"></param>
        /// <returns></returns>
        Task<IncidentPatient> UpdateAffectedPatientOnIncident(IncidentPatient incidentPatientnModel);

        /// <summary>
        /// Removes a patient from an incident
        /// </summary>
        /// <param name="incidentPatientId"></param>
        /// <returns></returns>
        Task<IncidentPatient> RemoveAffectedPatientFromIncident(Guid incidentPatientId);

        /// <summary>
        /// Create a witness statement entry associated with an incident
        /// </summary>
        /// <param name="witnessModel"></param>
        /// <returns></returns>
        Task<IncidentWitness> AddWitnessStatement(IncidentWitness witnessModel);

        /// <summary>
        /// Update a witness statement model associated with an incident
        /// </summary>
        /// <param name="witnessModel"></param>
        /// <returns></returns>
        Task<IncidentWitness> UpdateWitnessStatement(IncidentWitness witnessModel);

        /// <summary>
        /// Remove a witness statement from an incident.
        /// </summary>
        /// <param name="witnessStatementId"></param>
        /// <returns></returns>
        Task<IncidentWitness> RemoveWitnessStatement(Guid witnessStatementId);

        /// <summary>
        /// Get a list of witness statements assoicated witht an incident
        /// </summary>
        /// <param name="incidentId"></param>
        /// <returns></returns>
        Task<List<IncidentWitness>> GetWitnessStatements(Guid incidentId);

        /// <summary>
        /// Returns a list of strings enumerating all the valid/approved "Incident Contact Results"
        /// to be recorded for a patient during an incident (such as contacting 911).
        /// </summary>
        /// <returns></returns>
        List<string> GetIncidentContactValidResults();

        /// <summary>
        /// Get a list of patient contacts for a specific incident patient.
        /// </summary>
        /// <param name="incidentId"></param>
        /// <param name="incidentPatientId"></param>
        /// <returns></returns>
        Task<List<IncidentPatientContact>> GetIncidentPatientContacts(Guid incidentId, Guid incidentPatientId);

        /// <summary>
        /// Create a new incident patient contact
        /// </summary>
        /// <param name="postModel"></param>
        /// <returns></returns>
        Task<IncidentPatientContact> CreateIncidentPatientContact(IncidentPatientContactApiModel postModel);

        /// <summary>
        /// Update an existing incident patient contact.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="putModel"></param>
        /// <returns></returns>
        Task<IncidentPatientContact> UpdateIncidentPatientContact(Guid id, IncidentPatientContactApiModel putModel);

        /// <summary>
        /// Delete an incident patient contact.
        /// </summary>
        /// <param name="incidentPatientContactId"></param>
        /// <returns></returns>
        Task DeleteIncidentPatientContact(Guid incidentPatientContactId);
    }
}
