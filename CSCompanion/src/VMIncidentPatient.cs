/*
 * Presents one resident's part in an incident for viewing or editing. The first assignment of Raw
 * copies the detail's patient into a working IncidentPatient and loads the toggles, ER date, time
 * and location from it. Later assignments only refresh the nobody-contacted state. Bound
 * properties then read and write that working copy, and each edit goes through IsDirty, which
 * raises DirtyHappened. The emergency-room toggle, the date and time pickers and ApplyERLocation
 * together decide DepartureTime and the chosen contact, and GetUpdatePatrameterObject hands both
 * back for saving.
 */
using System;

using TeltaLor.Clock;
using TeltaLor.Incidents.Models.ViewModels;
using CSCore;
using NodaTime;
using QuickMar.Security;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace CSCompanion
{
    /// <summary>
    /// Nearly every property dereferences _incidentPatient or _incidentPatientDetail, so Raw must
    /// be assigned before the view reads anything else; until then both fields are null.
    /// </summary>
    public class VMIncidentPatient : VMBase
    {
		private IncidentPatientDetail _incidentPatientDetail;
        /// <summary>
        /// Working copy of the detail's patient, made on the first Raw assignment; all edits in
        /// this view model land here, not on the detail's own Patient.
        /// </summary>
        private IncidentPatient _incidentPatient;
        private bool _nobodyContactedToggle;
        private bool _erVisit;
        private bool _userCanEdit;
        /// <summary>
        /// _time and _date back the ER time and date pickers; both hold their type defaults until
        /// SetupViewModel fills them.
        /// </summary>
        private TimeSpan _time;
        private DateTime _date;
        private string _erLocation;
        private bool _isDirty;
        /// <summary>
        /// Contact picked through ApplyERLocation; it stays null until that call and is reset to
        /// null when the ER visit is turned off.
        /// </summary>
        private Guid? _selectedContactId;

        /// <summary>
        /// Raised on every IsDirty assignment, with an IsDirtyEventArg carrying the value just
        /// assigned.
        /// </summary>
        public event EventHandler DirtyHappened;

        protected virtual void OnDirtyHappened(EventArgs e)
        {
            DirtyHappened?.Invoke(this, e);
        }

        public VMIncidentPatient()
        {
            _incidentPatientDetail = null;
            _incidentPatient = null;
            _isDirty = false;
            _selectedContactId = null;

            var rights = new List<SecurityRight>() { SecurityRight.IncidentReportingManagement };
            // Edit permission is decided once, here, from the IncidentReportingManagement right
            // and is never rechecked; ViewOnly is simply its negation.
            _userCanEdit = this.UserHasRights(rights);
        }

        public bool ViewOnly
        {
            get { return !_userCanEdit; }
        }

        public string NoPeopleContactedText
        {
            get
            {
                // The text is non-empty only for a view-only user when no one was contacted;
                // editors get an empty string because they see the toggle instead.
                if (!this.HasPeopleContacted && this.ViewOnly)
                {
                    return "No People Contact";
                }
                return "";
            }
        }

        public string ERVisitText
        {
            get
            {
                if (this.VisitedEmergencyRoom)
                {
                    return "Visited the ER";
                }
                else
                {
                    return "Did not visit the ER";
                }
            }
        }

        public bool IsDirty
        {
            get
            {
                return _isDirty;
            }
            set
            {
                // The event is invoked on each assignment, whether the value is true or false and
                // even when it is unchanged.
                this.SetProperty(ref _isDirty, value);
                var isDirtyEventArg = new IsDirtyEventArg(value);
                this.OnDirtyHappened(isDirtyEventArg);
            }
        }

        public bool UserCanEdit
        {
            get { return _userCanEdit; }
        }

        public bool HasNoPeopleContactedText
        {
            get
            {
                // Reads the working copy, so a reason entered in this session counts, not only the
                // loaded one.
                if (!string.IsNullOrEmpty(this._incidentPatient.NoPartiesContactedReason))
                {
                    return true;
                }
                return false;
            }
        }

        public bool HasInjuries
        {
            get
            {
                return this._incidentPatientDetail.Injuries != null && this._incidentPatientDetail.Injuries.Count > 0;
            }
        }

        public bool HasPeopleContacted
        {
            get
            {
                // PeopleContacted is counted through LINQ, so any enumerable works; a null
                // collection counts as nobody contacted.
                return this._incidentPatientDetail.PeopleContacted != null && this._incidentPatientDetail.PeopleContacted.Count() > 0;
            }
        }

        public bool ShowNobodyContacted
        {
            get
            {
                bool showNobody = true;

                // ViewOnly returns first, and past it UserCanEdit is always true, so the result
                // reduces to "no one contacted yet": an editor with 0 contacts sees the option, an
                // editor with 2 does not.
                if (this.ViewOnly == true)
                {
                    return false;
                }

                if (this.HasPeopleContacted == true &&  this.UserCanEdit == true)
                {
                    showNobody = false;
                }

                return showNobody;
            }
        }

        public bool ShowPeopleContactedAction
        {
            get
            {
                bool showPeople = false;

                // The action is hidden only when nobody was contacted and the nobody-contacted
                // toggle is on: 0 contacts with the toggle off shows it, 0 contacts with the
                // toggle on hides it.
                if (this.HasPeopleContacted == true || (this.NobodyContactedToggle == false && this.HasPeopleContacted == false))
                {
                    showPeople = true;
                }

                return showPeople;
            }
        }

        public bool? NoPartiesContacted
        {
            get
            {
                return this._incidentPatient.NoPartiesContacted;
            }
            set
            {
                // The named property is written on the working copy, which the getter reads back,
                // and the record is then marked dirty.
                this.SetProperty(this._incidentPatient, value, "NoPartiesContacted");
                this.IsDirty = true;
            }
        }

        public bool NobodyContactedToggle
        {
            get { return _nobodyContactedToggle; }
            set
            {
                // The toggle also writes NoPartiesContacted, so changing it marks the record
                // dirty; both Show properties depend on it and are announced again.
                this.SetProperty(ref _nobodyContactedToggle, value);
                this.NoPartiesContacted = value;
                this.OnPropertyChanged("ShowPeopleContactedAction");
                this.OnPropertyChanged("ShowNobodyContacted");
            }
        }

        public string NoPartiesContactedReason
        {
            get
            {
                return this._incidentPatient.NoPartiesContactedReason;
            }
            set
            {
                this.SetProperty(this._incidentPatient, value, "NoPartiesContactedReason");
                this.IsDirty = true;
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
                this.IsDirty = true;
            }
        }

        public bool EmergencyRoomVisitToggle
        {
            get { return _erVisit; }
            set
            {
                // The VisitedEmergencyRoom setter does the real work here: it clears or writes
                // DepartureTime and marks the record dirty.
                this.SetProperty(ref _erVisit, value);
                this.VisitedEmergencyRoom = value;
            }
        }

        public string ERLocation
        {
            get { return _erLocation; }
            set
            {
                // Setting the location alone does not mark the record dirty; ApplyERLocation and
                // the visit setter do that themselves.
                this.SetProperty(ref _erLocation, value);
            }
        }

        public bool VisitedEmergencyRoom
        {
            get
            {
				// A null flag on the working copy reads as no visit.
				if (!this._incidentPatient.VisitedEmergencyRoom.HasValue)
				{
					return false;
				}

				return this._incidentPatient.VisitedEmergencyRoom.Value;
            }
            set
            {
                this.SetProperty(this._incidentPatient, value, "VisitedEmergencyRoom");

                // When no visit is recorded, the chosen contact, the location and the departure
                // time are all dropped. That way a later save does not keep ER data for a visit
                // that did not happen. A visit departs at the date and time the pickers show.
                if (value == false)
                {
                    this._selectedContactId = null;
                    this.ERLocation = "";
                    this._incidentPatient.DepartureTime = null;
                }
                else
                {
                    // Turning the visit on writes DepartureTime from the current picker values.
                    this.SetERVisitDateTimeFromSelected(this._date, this._time);
                }

                this.IsDirty = true;
            }
        }

        public DateTime ERVisitDate
        {
            get { return _date; }
            set
            {
                // A date change rebuilds the departure with the stored time and applies no clamp;
                // only ERVisitTime clamps to now.
                this.SetProperty(ref _date, value);
                this.SetERVisitDateTimeFromSelected(this._date, this._time);
            }
        }
        public TimeSpan ERVisitTime
        {
            get { return _time; }
            set
            {
                // A date and time together at or after now are clamped to now; a past date keeps
                // its time. For example, 23:00 today entered at 14:30 becomes 14:30.
                var now = DateTime.Now.TimeOfDay;
                if (this._date.Date.Add(value).CompareTo(DateTime.Now) == -1)
                {
                    this.SetProperty(ref _time, value);
                    this.SetERVisitDateTimeFromSelected(this._date, this._time);
                }
                else
                {
                    this.SetProperty(ref _time, now);
                    this.SetERVisitDateTimeFromSelected(this._date, now);
                }
            }
        }

        /// <summary>
        /// The departure as stored on the working copy; it is null after the visit is turned off.
        /// </summary>
        public LocalDateTime? DepatureTime
        {
            get
            {
                return this._incidentPatient.DepartureTime;
            }
        }

        public ResidentInfo ResidentInfo
        {
            get
            {
                return this._incidentPatientDetail.ResidentInfo;
            }
        }

        public IncidentPatientDetail Raw
        {
            get
            {
                return this._incidentPatientDetail;
            }
            set
            {
                // The detail itself is stored as it is; only its Patient is copied.
                this._incidentPatientDetail = value;

                // Only the first assignment clones and runs setup. A later assignment refreshes
                // the nobody-contacted state alone and leaves other edits on the working copy in
                // place.
                if (this._incidentPatient == null)
                {
                    // cloning
                    this._incidentPatient = this.CloneIncidentPatient(this._incidentPatientDetail.Patient);

                    this.SetupViewModel();
                }
                else
                {
                    this._incidentPatient.NoPartiesContacted = this._incidentPatientDetail.Patient.NoPartiesContacted;
                    // Going through the toggle setter marks the record dirty and re-announces the
                    // Show properties.
                    this.NobodyContactedToggle = this._incidentPatient.NoPartiesContacted.HasValue ? this._incidentPatient.NoPartiesContacted.Value : false;
                }
            }
        }

        public void ApplyERLocation(VMSelectorContact selectedContact)
        {
            if (selectedContact != null)
            {
                // This id, not the location text, is what GetUpdatePatrameterObject returns for
                // saving.
                this._selectedContactId = selectedContact.Raw.Id;
                this.ERLocation = selectedContact.DisplayName;
                this.IsDirty = true;
            }
        }

        public IncidentPatient IncidentPatientRaw
        {
            get
            {
                return this._incidentPatient;
            }
        }

        public IncidentPatientParameterObject GetUpdatePatrameterObject()
        {
            var ippo = new IncidentPatientParameterObject();
            // The working copy itself is returned, not a new instance. The contact id is null when
            // no contact was picked in this session, even if the loaded patient already had a
            // LocationContactReferenceId.
            ippo.SelectedContacted = this._selectedContactId;
            ippo.IncidentPatient = this._incidentPatient;

            return ippo;
        }

        private IncidentPatient CloneIncidentPatient(IncidentPatient ip)
        {
            // Copies each listed property into a new instance, so edits made through this view
            // model go to that instance rather than to the detail's Patient.
            var dupe = new IncidentPatient();
            dupe.AbuseNotes = ip.AbuseNotes;
            dupe.DepartureTime = ip.DepartureTime;
            dupe.Id = ip.Id;
            dupe.IncidentId = ip.IncidentId;
            dupe.LocationContactReferenceId = ip.LocationContactReferenceId;
            dupe.NoInjuries = ip.NoInjuries;
            dupe.NoPartiesContacted = ip.NoPartiesContacted;
            dupe.NoPartiesContactedReason = ip.NoPartiesContactedReason;
            dupe.NoTreatment = ip.NoTreatment;
            dupe.PartiesContacted = ip.PartiesContacted;
            dupe.PatientId = ip.PatientId;
            dupe.Treatment = ip.Treatment;
            dupe.VisitedEmergencyRoom = ip.VisitedEmergencyRoom;
            return dupe;
        }

        private void SetupViewModel()
        {
            // The departure is read before the ER toggle is set, because setting the toggle clears
            // or writes DepartureTime. A missing departure falls back to the clock's current local
            // time, and with a visit that value is then written back as if it had been entered.
            var uc = App.clockService.Clock;
            var dt = this._incidentPatient.DepartureTime.HasValue ? this._incidentPatient.DepartureTime.Value : uc.GetLocalDateTime();

            // These go through the public setters, so setup itself marks the record dirty and
            // raises DirtyHappened. With a visit, the toggle first writes a departure from the
            // still-default picker fields, and the date and time lines below overwrite it.
            this.NobodyContactedToggle = this._incidentPatient.NoPartiesContacted.HasValue ? this._incidentPatient.NoPartiesContacted.Value : false;
            this.EmergencyRoomVisitToggle = this._incidentPatient.VisitedEmergencyRoom.HasValue ? this._incidentPatient.VisitedEmergencyRoom.Value : false;

            this.ERVisitDate = new DateTime(dt.Year, dt.Month, dt.Day);
            // Passing through ERVisitTime applies its clamp, so a loaded departure later than the
            // current time comes back as now.
            this.ERVisitTime = new TimeSpan(dt.Hour, dt.Minute, dt.Second);

            // The location text is filled only when the patient refers to a contact and the detail
            // carries that contact; otherwise ERLocation keeps whatever the toggle step left.
            if (this._incidentPatient.LocationContactReferenceId.HasValue && this._incidentPatientDetail.ERLocation != null)
            {
                this.ERLocation = this._incidentPatientDetail.ERLocation.DisplayName;
            }
        }

        /// <summary>
        /// Example: a picked time of 14:37:52 gives a departure at 14:37 on the picked day.
        /// </summary>
        private void SetERVisitDateTimeFromSelected(DateTime dt, TimeSpan ts)
        {
            // This builds the departure from whole minutes only, so seconds are lost; without a
            // visit there is no departure to keep. It always marks the record dirty.
            if (this.VisitedEmergencyRoom)
                this._incidentPatient.DepartureTime = new LocalDateTime(dt.Year, dt.Month, dt.Day, ts.Hours, ts.Minutes);
            this.IsDirty = true;
        }
    }

    /// <summary>
    /// Event data for DirtyHappened; IsDirty holds the value just assigned to the view model's
    /// IsDirty.
    /// </summary>
    public class IsDirtyEventArg : EventArgs
    {
        public IsDirtyEventArg(bool value)
        {
            IsDirty = value;
        }

        public bool IsDirty { get; set; }
    }
}
