/*
 * Sorts an incident's residents into those with a patient record in it and those without, for two
 * lists that each have an empty-list flag. ApplyResidentSummaryToViewModelList only stores the
 * residents. ApplyIncidentPatientDetailToViewModelList stores the details and rebuilds both lists,
 * so the residents must be supplied first. GetPatientDetail then finds one resident's detail among
 * the stored details.
 */
using TeltaLor.Incidents.Models.ViewModels;
using CSCore;
using QuickMar.Security;
using System.Collections.Generic;
using System.Linq;


namespace CSCompanion
{
    public class VMIncidentPatients : VMBase
    {
        private IList<IncidentPatientDetail> _patientDetails;
        private IList<VMResidentDetail> _affectedResidents;
        private IList<VMResidentDetail> _unaffectedResidents;
        private List<ResidentSummary> _residents;
        private bool _displayNoAffectedFound;
        private bool _displayNoUnaffectedFound;
        private bool _isRefreshing;
        private bool _userCanAdd;

        public VMIncidentPatients()
        {
            // Starts as an empty list, so GetPatientDetail returns null before any details arrive.
            this._patientDetails = new List<IncidentPatientDetail>();
            this._displayNoAffectedFound = false;
            this._displayNoUnaffectedFound = false;

            var userInfo = SecurityManager.UserInfo;
            // Add permission is read once, from the signed-in user's permissions, for
            // IncidentReportingManagement.
            _userCanAdd = SecurityHelper.HasPermission(userInfo.PermissionArray, SecurityRight.IncidentReportingManagement);
        }

        public bool UserCanAdd
        {
            get { return _userCanAdd; }
        }

        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                this.SetProperty(ref _isRefreshing, value);
            }
        }

        public bool DisplayNoAffectedFound
        {
            get { return _displayNoAffectedFound; }
            set
            {
                this.SetProperty(ref _displayNoAffectedFound, value);
            }
        }

        public bool DisplayNoUnAffectedFound
        {
            get { return _displayNoUnaffectedFound; }
            set
            {
                this.SetProperty(ref _displayNoUnaffectedFound, value);
            }
        }

        public IList<VMResidentDetail> AffectedResidents
        {
            get
            {
                return this._affectedResidents;
            }

            set
            {
                this.SetProperty(ref _affectedResidents, value);
            }
        }

        public IList<VMResidentDetail> UnaffectedResidents
        {
            get
            {
                return this._unaffectedResidents;
            }

            set
            {
                this.SetProperty(ref _unaffectedResidents, value);
            }
        }


        public IncidentPatientDetail GetPatientDetail(System.Guid patientId)
        {
            // Returns null when no stored detail has a matching PatientId.
            return this._patientDetails.Where(pd => pd.ResidentInfo.PatientId == patientId).FirstOrDefault();
        }

        public void ApplyIncidentPatientDetailToViewModelList(IList<IncidentPatientDetail> details)
        {
            this._patientDetails = details;

            this.LoadLists();
        }

        public void ApplyResidentSummaryToViewModelList(List<ResidentSummary> residents)
        {
            // The residents are only stored; the lists are not rebuilt until details are applied.
            this._residents = residents;
        }

        private void LoadLists()
        {
            var affected = new List<VMResidentDetail>();
            var unaffected = new List<VMResidentDetail>();

            // With no residents, both lists come out empty and both no-data flags turn on,
            // whatever details were stored.
            if (this._residents != null && this._residents.Count > 0)
            {
                foreach (var rs in this._residents)
                {
                    // Each resident is matched against all details by PatientId: residents A, B
                    // and C with a detail only for B give affected [B] and unaffected [A, C].
                    if (this._patientDetails.Where(pd => pd.ResidentInfo.PatientId == rs.ResidentId).FirstOrDefault() != null)
                    {
                        var r = new VMResidentDetail(rs);
                        affected.Add(r);
                    }
                    else
                    {
                        var r = new VMResidentDetail(rs);
                        unaffected.Add(r);
                    }
                }
            }

            this.AffectedResidents = affected;
            this.UnaffectedResidents = unaffected;

            // Each flag is computed from the list just assigned, so it is true exactly when that
            // list is empty.
            this.DisplayNoAffectedFound = this.AffectedResidents.Count == 0;
            this.DisplayNoUnAffectedFound = this.UnaffectedResidents.Count == 0;

            this.IsRefreshing = false;
        }
    }

}
