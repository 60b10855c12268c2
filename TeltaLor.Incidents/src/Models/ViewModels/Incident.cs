/*
 * Main incident record sent to CreateIncident and UpdateIncident and returned by the list calls.
 * It covers type, timing, reporting and follow-up deadlines, remediation and cause analysis, plus
 * fields kept for abuse, elopement, facility-wide events and medication errors. The constructor
 * sets nothing, so strings, nullable values and DeterminedCauses all start null.
 */
using NodaTime;
using System;
using System.Collections.Generic;

namespace TeltaLor.Incidents.Models.ViewModels
{
    public class Incident
    {
        public Incident()
        {

        }

        /// <summary>
        /// Nullable, so a model can be posted to CreateIncident without one; the service calls that
        /// take a Guid use a non-null id.
        /// </summary>
        public Guid? Id { get; set; }
        public Guid OrganizationId { get; set; }
        public int Number { get; set; }
        public string Status { get; set; }
        public string IncidentType { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// NodaTime LocalDateTime: a calendar date and clock time with no zone or offset attached.
        /// </summary>
        public LocalDateTime IncidentDateTime { get; set; }
        public string Location { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Three states, true, false or null, unlike IsStateReported which defaults to false.
        /// </summary>
        public bool? IsStateReportable { get; set; }
        public bool IsStateReported { get; set; }
        public string DeterminedCause { get; set; }
        /// <summary>
        /// Deadline and completion pairs here and below are date-only LocalDate values and stay
        /// null until set.
        /// </summary>
        public LocalDate? RemediationDeadline { get; set; }
        public LocalDate? RemediationCompletedDate { get; set; }
        public string RemediationReasonCompletedLate { get; set; }
        public string CorrectiveAction { get; set; }
        public LocalDate? ReportingDeadline { get; set; }
        public LocalDate? ReportingCompletedDate { get; set; }
        public Guid? ReportedBy { get; set; }
        public Guid? StateReportedBy { get; set; }
        public string ReportedTo { get; set; }
        /// <summary>
        /// Plain bool, so it defaults to false rather than null like RemediationNeeded.
        /// </summary>
        public bool IsFollowUpRequired { get; set; }
        public LocalDate? FollowUpDeadline { get; set; }
        public LocalDate? FollowUpCompletedDate { get; set; }
        public Guid? FollowUpReportedBy { get; set; }
        public string FollowUpReportedTo { get; set; }
        public string ReportedToNotes { get; set; }
        public string FollowUpReportedToNotes { get; set; }
        public string ReportedVia { get; set; }
        public string ReportedViaNotes { get; set; }
        public bool FacilityEvacuated { get; set; }
        public bool FacilityStructuralDamage { get; set; }
        public bool EmergencyServicesInvolved { get; set; }
        public string AbuseAccusedPerson { get; set; }
        public string AbuseType { get; set; }
        public string ElopementPointOfEgress { get; set; }
        public LocalDateTime? ElopementDateTime { get; set; }
        public string ElopementDetectedBy { get; set; }
        public LocalDateTime? ElopementDetectedDateTime { get; set; }
        public LocalDateTime? ElopementFoundDateTime { get; set; }
        public string ElopementFoundLocation { get; set; }
        public string ElopementFoundCondition { get; set; }
        public LocalDateTime? ElopementReturnedDateTime { get; set; }
        public string ElopementFoundBy { get; set; }
        public string ElopementHadElectronicTag { get; set; }
        public bool? RemediationNeeded { get; set; }
        public string RemediationCompletedBy { get; set; }
        public string DeterminedCauseNotes { get; set; }
        public IList<IncidentDeterminedCause> DeterminedCauses { get; set; }
        public string MedicationErrorType { get; set; }
    }
}
