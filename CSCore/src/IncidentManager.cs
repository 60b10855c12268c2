/*
 * Connects Xamarin.Forms MessagingCenter requests to the incident and contact API services. The
 * constructor subscribes one handler per request message, and each handler awaits one private
 * method. That method resolves the incidents service through SecurityManager, makes a single call
 * and replies with a "Successful…" message carrying the result. Create, update, add and remove
 * operations also play the submit sound between the call returning and the reply. Any exception,
 * including one from resolving the service, is wrapped in a CSException named after the method and
 * sent as "InternalException" instead of a reply.
 */
using System;
using System.Threading.Tasks;
using TeltaLor.Client;
using TeltaLor.Client.Models;
using TeltaLor.Contacts;
using TeltaLor.Contacts.Extensions;
using TeltaLor.Contacts.Models.Domain;
using TeltaLor.Incidents;
using TeltaLor.Incidents.Common;
using TeltaLor.Incidents.Extensions;
using TeltaLor.Incidents.Models.Domain;
using TeltaLor.Incidents.Models.ViewModels;
using NodaTime;
using Xamarin.Forms;

namespace CSCore
{
    /// <summary>
    /// Holds no fields of its own; its only state is the set of MessagingCenter subscriptions
    /// registered against this instance.
    /// </summary>
    public class IncidentManager : BaseEntityManager
    {
        /// <summary>
        /// Subscribing here means an instance answers requests as soon as it is constructed, and
        /// every constructed instance registers its own full set of handlers, so two instances
        /// would each handle every request.
        /// </summary>
        public IncidentManager()
        {
            InitializeMessageCenterSubscriptions();
        }

        private async Task RequestOrganizationIncidents()
        {
            try
            {
                // The service is resolved again on every request rather than stored, so each call
                // uses whatever client API SecurityManager returns at that moment.
                var incidentService = await GetIncidentService();
                var results = await incidentService.GetOrganizationIncidents();
                // The service's result is forwarded unchanged; only the message name tells
                // subscribers which request this reply answers.
                MessagingCenter.Send(this, "SuccessfulOrganizationIncidentsResults", results);
            }
            catch (Exception ex)
            {
                // The method name passed to CSException lets listeners of "InternalException" tell
                // which request failed, and the caught exception travels with it.
                var appException = new CSException("RequestOrganizationIncidents", ex);
                MessagingCenter.Send(this, "InternalException", appException);
            }
        }

        private async Task RequestPatientIncidents(Guid patientId)
        {
            try
            {
                var incidentService = await GetIncidentService();
                var results = await incidentService.GetPatientIncidents(patientId);
                // The reply name says "Patients" although the method name does not; subscribers
                // must use this exact string.
                MessagingCenter.Send(this, "SuccessfulPatientsIncidentsResults", results);
            }
            catch (Exception ex)
            {
                var appException = new CSException("RequestPatientIncidents", ex);
                MessagingCenter.Send(this, "InternalException", appException);
            }
        }

        private async Task RequestIncident(Guid incidentId)
        {
            try
            {
                var incidentService = await GetIncidentService();
                var incident = await incidentService.GetIncident(incidentId);
                // The reply carries the single incident fetched for the requested id.
                MessagingCenter.Send(this, "SuccessfulIncidentResult", incident);
            }
            catch (Exception ex)
            {
                var appException = new CSException("RequestIncident", ex);
                MessagingCenter.Send(this, "InternalException", appException);
            }
        }

        private async Task RequestPatientsForIncident(Guid incidentId)
        {
            try
            {
                var incidentService = await GetIncidentService();
                var patients = await incidentService.GetPatientsForIncident(incidentId);
                MessagingCenter.Send(this, "SuccessfulRequestPatientsForIncident", patients);
            }
            catch (Exception ex)
            {
                var appException = new CSException("RequestPatientsForIncident", ex);
                MessagingCenter.Send(this, "InternalException", appException);
            }
        }

        private async Task CreateIncident(Incident model)
        {
            try
            {
                var incidentService = await GetIncidentService();
                var incident = await incidentService.CreateIncident(model);
                // The sound plays only after the create call returns without throwing and before
                // subscribers are told, so a failed create produces no sound, just the
                // InternalException message.
                PlaySubmitSuccessfulSound();
                MessagingCenter.Send(this, "SuccessfulCreateIncidentResult", incident);
            }
            catch (Exception ex)
            {
                var appException = new CSException("CreateIncident", ex);
                MessagingCenter.Send(this, "InternalException", appException);
            }
        }

        private async Task UpdateIncident(Incident model)
        {
            try
            {
                var incidentService = await GetIncidentService();
                var incident = await incidentService.UpdateIncident(model);
                PlaySubmitSuccessfulSound();
                MessagingCenter.Send(this, "SuccessfulUpdateIncidentResult", incident);
            }
            catch (Exception ex)
            {
                var appException = new CSException("UpdateIncident", ex);
                MessagingCenter.Send(this, "InternalException", appException);
            }
        }

        private async Task DeleteIncident(Guid incidentId)
        {
            try
            {
                var incidentService = await GetIncidentService();
                // Whatever the delete call returns is forwarded as the reply payload.
                var incident = await incidentService.DeleteIncident(incidentId);
                PlaySubmitSuccessfulSound();
                MessagingCenter.Send(this, "SuccessfulDeleteIncidentResult", incident);
            }
            catch (Exception ex)
            {
                var appException = new CSException("DeleteIncident", ex);
                MessagingCenter.Send(this, "InternalException", appException);
            }
        }

        private async Task AddAffectedPatientToIncident(IncidentPatient model)
        {
            try
            {
                var incidentService = await GetIncidentService();
                var patient = await incidentService.AddAffectedPatientToIncident(model);
                PlaySubmitSuccessfulSound();
                MessagingCenter.Send(this, "SuccessfulAddPatientToIncidentResult", patient);
            }
            catch (Exception ex)
            {
                var appException = new CSException("AddAffectedPatientToIncident", ex);
                MessagingCenter.Send(this, "InternalException", appException);
            }
        }

        private async Task UpdateAffectedPatientOnIncident(
            IncidentPatientParameterObject parameterObject)
        {
            try
            {
                var incidentService = await GetIncidentService();
                var contactService = await GetContactService();
                // ip is the patient record that gets saved at the end, after the location contact
                // steps below may have changed its reference id and departure time.
                var ip = parameterObject.IncidentPatient;
                if (parameterObject.SelectedContacted != null)
                {
                    // The existing location link is deleted first, so after the swap the patient
                    // points at one location contact reference rather than two.
                    if (ip.LocationContactReferenceId != null)
                        await contactService.DeleteContactReference(ip.LocationContactReferenceId.Value);
                    // Links the selected contact to this incident patient. ReferenceId reads
                    // ip.Id.Value, which throws if the patient has no Id, and that failure ends in
                    // InternalException. The link is active, not primary, contactable and scoped
                    // to the user's current organization.
                    var model = new ContactReferencePostModel
                    {
                        ContactId = parameterObject.SelectedContacted,
                        ReferenceId = ip.Id.Value,
                        ReferenceType = "IncidentPatient",
                        DoNotContact = false,
                        IsActive = true,
                        IsPrimary = false,
                        RelationshipType = null,
                        Duties = null,
                        OrganizationId = SecurityManager.UserInfo.CurrentOrganizationId()
                    };
                    // If this call throws, the old reference deleted above is already gone and the
                    // patient is not saved. The failure surfaces only as InternalException.
                    var newLocationContact =
                        await contactService.CreateContactReference(model);
                    // Storing the new id here is what makes the saved patient point at the newly
                    // linked contact.
                    ip.LocationContactReferenceId = newLocationContact.Id;
                }
                // A null VisitedEmergencyRoom leaves the location link as it is.
                if (ip.VisitedEmergencyRoom != null)
                {
                    // Worked case: SelectedContacted is set and VisitedEmergencyRoom is false. The
                    // reference created above is deleted again here, so the patient is saved with
                    // no location contact and no departure time.
                    if (!ip.VisitedEmergencyRoom.Value && ip.LocationContactReferenceId != null)
                    {
                        await contactService.DeleteContactReference(
                            ip.LocationContactReferenceId.Value);
                        // Clearing the id keeps the saved patient from pointing at the reference
                        // just deleted, and the departure time is cleared along with it.
                        ip.LocationContactReferenceId = null;
                        ip.DepartureTime = null;
                    }
                }
                // Saved last, so the update carries the reference id and departure time as left by
                // both steps above.
                var patient = await incidentService.UpdateAffectedPatientOnIncident(ip);
                PlaySubmitSuccessfulSound();
                MessagingCenter.Send(this, "SuccessfulUpdatePatientOnIncidentResult", patient);
            }
            catch (Exception ex)
            {
                var appException = new CSException("UpdateAffectedPatientOnIncident", ex);
                MessagingCenter.Send(this, "InternalException", appException);
            }
        }

        private async Task RemoveAffectedPatientFromIncident(Guid incidentPatientId)
        {
            try
            {
                var incidentService = await GetIncidentService();
                var patient = await incidentService.RemoveAffectedPatientFromIncident(incidentPatientId);
                PlaySubmitSuccessfulSound();
                MessagingCenter.Send(this, "SuccessfulRemovePatientFromIncidentResult", patient);
            }
            catch (Exception ex)
            {
                var appException = new CSException("RemoveAffectedPatientFromIncident", ex);
                MessagingCenter.Send(this, "InternalException", appException);
            }
        }

        private async Task AddWitnessStatement(IncidentWitness model)
        {
            try
            {
                var incidentService = await GetIncidentService();
                var witness = await incidentService.AddWitnessStatement(model);
                PlaySubmitSuccessfulSound();
                MessagingCenter.Send(this, "SuccessfulAddWitnessStatementToIncidentResult", witness);
            }
            catch (Exception ex)
            {
                var appException = new CSException("AddWitnessStatement", ex);
                MessagingCenter.Send(this, "InternalException", appException);
            }
        }

        private async Task UpdateWitnessStatement(IncidentWitness model)
        {
            try
            {
                var incidentService = await GetIncidentService();
                var witness = await incidentService.UpdateWitnessStatement(model);
                PlaySubmitSuccessfulSound();
                MessagingCenter.Send(this, "SuccessfulUpdateWitnessStatementToIncidentResult", witness);
            }
            catch (Exception ex)
            {
                var appException = new CSException("UpdateWitnessStatement", ex);
                MessagingCenter.Send(this, "InternalException", appException);
            }
        }

        private async Task RemoveWitnessStatement(Guid witnessStatmentId)
        {
            try
            {
                var incidentService = await GetIncidentService();
                var witness = await incidentService.RemoveWitnessStatement(witnessStatmentId);
                PlaySubmitSuccessfulSound();
                MessagingCenter.Send(this, "SuccessfulRemoveWitnessStatementToIncidentResult", witness);
            }
            catch (Exception ex)
            {
                var appException = new CSException("RemoveWitnessStatement", ex);
                MessagingCenter.Send(this, "InternalException", appException);
            }
        }

        private async Task RequestIncidentTypes()
        {
            try
            {
                var incidentService = await GetIncidentService();
                // GetIncidentTypes is called without await, and its return value is sent as it is.
                // The only awaited work in this method is resolving the service.
                var results = incidentService.GetIncidentTypes();
                MessagingCenter.Send(this, "SuccessfulRequestIncidentTypes", results);
            }
            catch (Exception ex)
            {
                var appException = new CSException("RequestIncidentTypes", ex);
                MessagingCenter.Send(this, "InternalException", appException);
            }
        }

        private async Task RequestIncidentContactValidResultTypes()
        {
            try
            {
                var incidentService = await GetIncidentService();
                // As with incident types, the call's return value is sent without being awaited.
                var results = incidentService.GetIncidentContactValidResults();
                MessagingCenter.Send(this, "SuccessfulRequestIncidentContactValidResults", results);
            }
            catch (Exception ex)
            {
                var appException = new CSException("RequestIncidentContactValidResultTypes", ex);
                MessagingCenter.Send(this, "InternalException", appException);
            }
        }

        private async Task RequestIncidentPatientContacts(
            Guid incidentId,
            Guid incidentPatientId)
        {
            try
            {
                var incidentService = await GetIncidentService();
                // Both ids are needed: the incident, and the patient record within it whose
                // contacts are listed.
                var results =
                    await incidentService.GetIncidentPatientContacts(incidentId, incidentPatientId);
                MessagingCenter.Send(this, "SuccessfulRequestIncidentPatientContactsResult", results);
            }
            catch (Exception ex)
            {
                var appException = new CSException("RequestIncidentPatientContacts", ex);
                MessagingCenter.Send(this, "InternalException", appException);
            }
        }

        private async Task AddPersonContacted(IncidentPatientContactApiModel model)
        {
            try
            {
                var incidentService = await GetIncidentService();
                var results = await incidentService.CreateIncidentPatientContact(model);
                PlaySubmitSuccessfulSound();
                MessagingCenter.Send(this, "SuccessfulAddPersonContactedToIncidentResult", results);
            }
            catch (Exception ex)
            {
                var appException = new CSException("AddPersonContacted", ex);
                MessagingCenter.Send(this, "InternalException", appException);
            }
        }

        /// <summary>
        /// ipcId identifies the existing contact record, and model carries the values to store on
        /// it.
        /// </summary>
        private async Task UpdatePersonContacted(Guid ipcId, IncidentPatientContactApiModel model)
        {
            try
            {
                var incidentService = await GetIncidentService();
                var results = await incidentService.UpdateIncidentPatientContact(ipcId, model);
                PlaySubmitSuccessfulSound();
                MessagingCenter.Send(this, "SuccessfulUpdatePersonContactedToIncidentResult", results);
            }
            catch (Exception ex)
            {
                var appException = new CSException("UpdatePersonContacted", ex);
                MessagingCenter.Send(this, "InternalException", appException);
            }
        }

        private async Task RemovePersonContacted(Guid personContactedId)
        {
            try
            {
                var incidentService = await GetIncidentService();
                // The delete returns nothing to forward, so the reply below is sent without an
                // argument. Only subscriptions declared with no argument type receive it.
                await incidentService.DeleteIncidentPatientContact(personContactedId);
                PlaySubmitSuccessfulSound();
                MessagingCenter.Send(this, "SuccessfulDeletePersonContactedToIncidentResult");
            }
            catch (Exception ex)
            {
                var appException = new CSException("RemovePersonContacted", ex);
                MessagingCenter.Send(this, "InternalException", appException);
            }
        }

        /// <summary>
        /// Two awaits happen in order, first the client API and then the incidents service from it.
        /// A failure in either propagates into the caller's try block.
        /// </summary>
        private async Task<IIncidentService> GetIncidentService()
        {
            var api = await SecurityManager.GetClientApi();
            return await api.Incidents();
        }

        /// <summary>
        /// Used only by the patient update, which edits contact references before saving the
        /// patient.
        /// </summary>
        private async Task<IContactService> GetContactService()
        {
            var api = await SecurityManager.GetClientApi();
            return await api.Contacts();
        }

        /// <summary>
        /// Each subscription matches on message name, the DefaultMessagingCenterSender sender type
        /// and the argument type, so a message reaches a handler only when all three agree.
        /// Handlers are async lambdas, so Send returns to the sender without waiting for the API
        /// call.
        /// </summary>
        private void InitializeMessageCenterSubscriptions()
        {
            MessagingCenter.Subscribe<DefaultMessagingCenterSender>(
                this,
                "RequestOrganizationIncidents",
                async sender => { await RequestOrganizationIncidents().ConfigureAwait(false); });
            // The Guid payload is the patient whose incidents are requested.
            MessagingCenter.Subscribe<DefaultMessagingCenterSender, Guid>(
                this,
                "RequestPatientIncidents",
                async (sender, patientId) =>
                {
                    await RequestPatientIncidents(patientId).ConfigureAwait(false);
                });
            MessagingCenter.Subscribe<DefaultMessagingCenterSender, Guid>(
                this,
                "RequestIncident",
                async (sender, incidentId) => { await RequestIncident(incidentId).ConfigureAwait(false); });
            MessagingCenter.Subscribe<DefaultMessagingCenterSender, Guid>(
                this,
                "RequestPatientsForIncident",
                async (sender, incidentId) =>
                {
                    await RequestPatientsForIncident(incidentId).ConfigureAwait(false);
                });
            MessagingCenter.Subscribe<DefaultMessagingCenterSender, Incident>(
                this,
                "CreateIncident",
                async (sender, incident) => { await CreateIncident(incident).ConfigureAwait(false); });
            MessagingCenter.Subscribe<DefaultMessagingCenterSender, Incident>(
                this,
                "UpdateIncident",
                async (sender, incident) => { await UpdateIncident(incident).ConfigureAwait(false); });
            MessagingCenter.Subscribe<DefaultMessagingCenterSender, Guid>(
                this,
                "DeleteIncident",
                async (sender, incidentId) => { await DeleteIncident(incidentId).ConfigureAwait(false); });
            MessagingCenter.Subscribe<DefaultMessagingCenterSender, IncidentPatient>(
                this,
                "AddPatientToIncident",
                async (sender, incidentPatient) =>
                {
                    await AddAffectedPatientToIncident(incidentPatient).ConfigureAwait(false);
                });
            // The parameter object bundles the patient record with the optionally selected
            // location contact.
            MessagingCenter.Subscribe<DefaultMessagingCenterSender, IncidentPatientParameterObject>(
                this,
                "UpdatePatientOnIncident",
                async (sender, parameter) =>
                {
                    await UpdateAffectedPatientOnIncident(parameter).ConfigureAwait(false);
                });
            MessagingCenter.Subscribe<DefaultMessagingCenterSender, Guid>(
                this,
                "RemovePatientFromIncident",
                async (sender, incidentPatientId) =>
                {
                    await RemoveAffectedPatientFromIncident(incidentPatientId).ConfigureAwait(false);
                });
            MessagingCenter.Subscribe<DefaultMessagingCenterSender, IncidentWitness>(
                this,
                "AddWitnessStatementToIncident",
                async (sender, incidentWitness) =>
                {
                    await AddWitnessStatement(incidentWitness).ConfigureAwait(false);
                });
            MessagingCenter.Subscribe<DefaultMessagingCenterSender, IncidentWitness>(
                this,
                "UpdateWitnessStatementToIncident",
                async (sender, incidentWitness) =>
                {
                    await UpdateWitnessStatement(incidentWitness).ConfigureAwait(false);
                });
            MessagingCenter.Subscribe<DefaultMessagingCenterSender, Guid>(
                this,
                "RemoveWitnessStatementToIncident",
                async (sender, incidentWitnessId) =>
                {
                    await RemoveWitnessStatement(incidentWitnessId).ConfigureAwait(false);
                });
            MessagingCenter.Subscribe<DefaultMessagingCenterSender>(
                this,
                "RequestIncidentTypes",
                async sender => { await RequestIncidentTypes().ConfigureAwait(false); });
            MessagingCenter.Subscribe<DefaultMessagingCenterSender>(
                this,
                "RequestIncidentContactValidResults",
                async sender =>
                {
                    await RequestIncidentContactValidResultTypes().ConfigureAwait(false);
                });
            // parameters is read here, before the method's try block, so a null parameter object
            // throws inside the handler and no InternalException message is sent.
            MessagingCenter.Subscribe<DefaultMessagingCenterSender, IncidentPatientContactRequestParameterObject>(
                this,
                "RequestIncidentPatientContacts",
                async (sender, parameters) =>
                {
                    await RequestIncidentPatientContacts(
                            parameters.IncidentId,
                            parameters.IncidentPatientId)
                        .ConfigureAwait(false);
                });
            MessagingCenter.Subscribe<DefaultMessagingCenterSender, IncidentPatientContactApiModel>(
                this,
                "AddPersonContactedToIncident",
                async (sender, postModel) => { await AddPersonContacted(postModel).ConfigureAwait(false); });
            // The id and the API model arrive together in one parameter object. Like the
            // subscription above, a null parameter object throws before any try block.
            MessagingCenter.Subscribe<DefaultMessagingCenterSender, IncidentPatientContactParameterObject>(
                this,
                "UpdatePersonContactedToIncident",
                async (sender, parameters) =>
                {
                    await UpdatePersonContacted(
                            parameters.IncidentPatientContactId,
                            parameters.ApiModel)
                        .ConfigureAwait(false);
                });
            // This uses the same message name as the previous subscription but a Guid argument.
            // MessagingCenter keys subscriptions by name, sender type and argument type, so a Guid
            // sent under this name removes the contact, while an
            // IncidentPatientContactParameterObject updates it.
            MessagingCenter.Subscribe<DefaultMessagingCenterSender, Guid>(
                this,
                "UpdatePersonContactedToIncident",
                async (sender, personContactedId) =>
                {
                    await RemovePersonContacted(personContactedId).ConfigureAwait(false);
                });
        }
    }
}
