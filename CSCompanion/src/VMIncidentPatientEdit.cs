/*
 * Wraps an incident patient and its resident for a simpler edit screen, and writes changes
 * straight onto the patient object it was given rather than onto a copy. Setting the treatment or
 * the parties contacted also keeps the matching "No" flag in step: an empty or null string sets
 * the flag, and any text clears it.
 */
using TeltaLor.Incidents.Models.ViewModels;
using CSCore;


namespace CSCompanion
{
    public class VMIncidentPatientEdit : VMBase
    {
        private IncidentPatient _incidentPatient;
        private ResidentDetail _residentDetail;
        private string _residentsName;

        public VMIncidentPatientEdit(ResidentDetail residentDetail, IncidentPatient incidentPatient)
        {
            this._residentDetail = residentDetail;
            this._incidentPatient = incidentPatient;

            // The name is shown last name first, joined as "Last, First"; residentDetail must not
            // be null.
            this.ResidentName = this._residentDetail.LastName + ", " + this._residentDetail.FirstName;
        }

        public IncidentPatient Raw
        {
            get { return _incidentPatient; }
        }

        public string ResidentName
        {
            get { return _residentsName; }
            set
            {
                this.SetProperty(ref _residentsName, value);
            }
        }

        public bool VisitedEmergencyRoom
        {
            get
            {
                if (!this._incidentPatient.VisitedEmergencyRoom.HasValue)
                {
                    return false;
                }

                return this._incidentPatient.VisitedEmergencyRoom.Value;
            }
            set
            {
                // Only the flag is written; no departure time or dirty state is touched in this
                // view model.
                this.SetProperty(this._incidentPatient, value, "VisitedEmergencyRoom");
            }
        }

        public string Treatment
        {
            get
            {
                return this._incidentPatient.Treatment;
            }
            set
            {
                this.SetProperty(this._incidentPatient, value, "Treatment");
                this._incidentPatient.NoTreatment = string.IsNullOrEmpty(value);
            }
        }

        public string PartiesContacted
        {
            get
            {
                return this._incidentPatient.PartiesContacted;
            }
            set
            {
                this.SetProperty(this._incidentPatient, value, "PartiesContacted");
                this._incidentPatient.NoPartiesContacted = string.IsNullOrEmpty(value);
            }
        }

    }
}
