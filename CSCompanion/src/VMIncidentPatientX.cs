/*
 * Presents one resident's incident-patient record as display text, pairing the resident detail
 * with the incident fields passed in. The edit flag is worked out once in the constructor from the
 * Incidents right and cached, so a change of rights needs a new instance. Null or empty treatment
 * and parties-contacted text fall back to "None".
 */
using TeltaLor.Incidents.Models.ViewModels;
using CSCore;
using QuickMar.Security;
using System.Collections.Generic;

namespace CSCompanion
{
    public class VMIncidentPatientX : VMBase
    {
        IncidentPatient _incidentPatient = null;
        ResidentDetail _residentDetail = null;
        private bool _userCanEdit = false;

        public VMIncidentPatientX(ResidentDetail residentDetail,  IncidentPatient patient)
        {
            _incidentPatient = patient;
            _residentDetail = residentDetail;
            var user = SecurityManager.UserInfo;
            var rights = new List<SecurityRight>() { SecurityRight.Incidents };
            _userCanEdit = UserHasRights(rights);
        }

        public bool UserCanEdit { get { return _userCanEdit; } }
        /// <summary>
        /// Built as "Last, First"; for example LastName "Smith" and FirstName "Ann" gives "Smith,
        /// Ann".
        /// </summary>
        public string ResidentName { get { return _residentDetail.LastName + ", " + _residentDetail.FirstName; } }
        public string VisitedEmergencyRoomText
        {
            get
            {
                // A null VisitedEmergencyRoom and an explicit false both read as "No"; only true
                // gives "Yes".
                if (!_incidentPatient.VisitedEmergencyRoom.HasValue)
                    return "No";
                else if (_incidentPatient.VisitedEmergencyRoom.Value)
                    return "Yes";
                else
                    return "No";
            }
        }
        public string TreatmentText
        {
            get
            {
                if (!string.IsNullOrEmpty(_incidentPatient.Treatment))
                    return _incidentPatient.Treatment;
                else
                    return "None";
            }
        }
        public string PartiesContactedText
        {
            get
            {
                if (!string.IsNullOrEmpty(_incidentPatient.PartiesContacted))
                    return _incidentPatient.PartiesContacted;
                else
                    return "None";
            }
        }
        public string InJuriesText
        {
            get
            {
                // Fixed text whatever the record holds; injuries are never read from the wrapped
                // record.
                return "Specific injuries must be documented using TeltaLor Manager.";
            }
        }
    }
}
