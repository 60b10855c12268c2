/*
 * Edits one contact made about a patient on a copy, so the contact passed in stays unchanged until
 * the caller takes Raw. The constructor copies the fields, fixes the mode from the IncidentState
 * and seeds the date and time pickers from OccurredDateTime. After that the pickers rebuild
 * OccurredDateTime on every change, with future times clamped to now. ModelIsValid checks the copy
 * before it is saved, and assigning Results resets Result to the original contact's value.
 */
using TeltaLor.Clock;
using TeltaLor.Incidents.Models.ViewModels;
using System;
using System.Collections.Generic;


namespace CSCompanion
{
    public class VMIncidentPatientPersonContactedEdit : VMBase
    {
        /// <summary>
        /// The contact as passed in; after construction only the Results setter reads it again.
        /// </summary>
        private IncidentPatientContact _origPersonContacted;
        private IncidentPatientContact _personContacted;
        private IList<string> _results;
        private bool _userCanEdit;
        private DateTime _date;
        private TimeSpan _time;
        private string _residentsName;
        private IncidentState _state;
        private bool _isEdit;
        private bool _isNew;

        public VMIncidentPatientPersonContactedEdit(IncidentPatientContact personContacted, IncidentState state = IncidentState.Edit)
        {
            // personContacted must not be null; each listed field is copied into a new contact, so
            // edits made below never reach it.
            this._origPersonContacted = personContacted;

            _personContacted = new IncidentPatientContact();
            _personContacted.ContactId = _origPersonContacted.ContactId;
            _personContacted.ContactType = _origPersonContacted.ContactType;
            _personContacted.DisplayName = _origPersonContacted.DisplayName;
            _personContacted.FirstName = _origPersonContacted.FirstName;
            _personContacted.Id = _origPersonContacted.Id;
            _personContacted.IncidentPatientId = _origPersonContacted.IncidentPatientId;
            _personContacted.IsDeleted = _origPersonContacted.IsDeleted;
            _personContacted.LastName = _origPersonContacted.LastName;
            _personContacted.Notes = _origPersonContacted.Notes;
            _personContacted.OccurredDateTime = _origPersonContacted.OccurredDateTime;
            _personContacted.Result = _origPersonContacted.Result;
            _personContacted.Specialty = _origPersonContacted.Specialty;

            this._results = new List<string>();

            // IsEdit and IsNew are derived once, here, and later changes to State do not update
            // them.
            this.State = state;

            this.IsEdit = this.State == IncidentState.Edit;

            this.IsNew = this.State == IncidentState.New;

            // Editing is always allowed in this view model, with no rights check.
            this._userCanEdit = true;

            // This must run after the copy above, because it reads, and may write, the copy's
            // OccurredDateTime.
            this.SetupWhenDateTime();
        }

        public IncidentState State
        {
            get
            {
                return this._state;
            }

            set
            {
                this._state = value;
            }
        }

        public bool IsEdit
        {
            get { return _isEdit; }
            private set
            {
                this.SetProperty(ref _isEdit, value);
            }
        }

        public bool IsNew
        {
            get { return _isNew; }
            private set
            {
                this.SetProperty(ref _isNew, value);
            }
        }

        public bool UserCanEdit
        {
            get { return _userCanEdit; }
        }

        public string TypeSpeciality
        {
            get
            {
                // Only a null type gives an empty string; otherwise the separator is always added,
                // so type "Nurse" with no specialty shows "Nurse / ".
                if (this.ContactType == null)
                {
                    return "";
                }
                return this.ContactType + " / " + this.Specialty;
            }
        }

        public DateTime OccurredDate
        {
            get { return _date; }
            set
            {
                this.SetProperty(ref _date, value);
                // A date change keeps the stored time without clamping it; only OccurredTime
                // applies the clamp.
                this.SetOccurredDateTimeFromSelected(this._date, this._time);
            }
        }

        public TimeSpan OccurredTime
        {
            get { return _time; }
            set
            {
                // A date and time together at or after now are clamped to now; a past date keeps
                // its time. For example, 18:00 today chosen at 09:15 becomes 09:15.
                var now = DateTime.Now.TimeOfDay;
                if (this._date.Date.Add(value).CompareTo(DateTime.Now) == -1)
                {
                    this.SetProperty(ref _time, value);
                    this.SetOccurredDateTimeFromSelected(this._date, this._time);
                }
                else
                {
                    this.SetProperty(ref _time, now);
                    this.SetOccurredDateTimeFromSelected(this._date, now);
                }
            }
        }

        public string DisplayName
        {
            get
            {
                return _personContacted.DisplayName;
            }
            set
            {
                this.SetProperty(this._personContacted, value, "DisplayName");
            }
        }

        public string ContactType
        {
            get
            {
                return _personContacted.ContactType;
            }
            set
            {
                this.SetProperty(this._personContacted, value, "ContactType");
                // TypeSpeciality is derived from ContactType and Specialty, so it is re-announced
                // after either one changes.
                this.OnPropertyChanged("TypeSpeciality");
            }
        }

        public string Specialty
        {
            get
            {
                return _personContacted.Specialty;
            }
            set
            {
                this.SetProperty(this._personContacted, value, "Specialty");
                this.OnPropertyChanged("TypeSpeciality");
            }
        }

        public string Result
        {
            get
            {
                return _personContacted.Result;
            }
            set
            {
                this.SetProperty(this._personContacted, value, "Result");
            }
        }

        public IList<string> Results
        {
            get
            {
                return _results;
            }
            set
            {
                // Assigning the choices resets Result to the original contact's value and drops
                // any result picked since: if the original was "Reached" and "No answer" was
                // chosen, a new Results list brings back "Reached".
                this.SetProperty(ref _results, value);
                this.Result = this._origPersonContacted.Result;
            }
        }

        public string Notes
        {
            get
            {
                return _personContacted.Notes;
            }
            set
            {
                this.SetProperty(this._personContacted, value, "Notes");
            }
        }

        public string ResidentsName
        {
            get { return _residentsName; }
            set
            {
                this.SetProperty(ref _residentsName, value);
            }
        }

        public bool ModelIsValid()
        {
            bool isValid = true;

            // Only the display name is required; a null or empty name fails, while type, result
            // and notes may be empty.
            if (this._personContacted.DisplayName == null || this._personContacted.DisplayName.Length == 0)
            {
                isValid = false;
            }

            return isValid;
        }

        public IncidentPatientContact Raw
        {
            get { return _personContacted; }
        }

        private void SetupWhenDateTime()
        {
            var uc = App.clockService.Clock;
            // OccurredDateTime is a non-nullable value, so an unset one can only be recognised by
            // its date.
            var dt = this._personContacted.OccurredDateTime;

            // if the pass dt.Day = 1, dt.Month = 1 and dt.Year = 1
            // then the default values of OccurredDateTime.
            // need to set it to the appropriate values
            if (dt.Day == 1 && dt.Month == 1 && dt.Year == 1)
            {
                // The current clock time is written into the copy, so a contact without a time
                // starts at now.
                dt = this._personContacted.OccurredDateTime = uc.GetLocalDateTime();
            }

            // The fields are set directly, bypassing the picker setters: no clamp, no change
            // notice and no rewrite of OccurredDateTime, so its seconds survive until a picker
            // changes.
            this._date = new DateTime(dt.Year, dt.Month, dt.Day);
            this._time = new TimeSpan(dt.Hour, dt.Minute, dt.Second);
        }

        private void SetOccurredDateTimeFromSelected(DateTime dt, TimeSpan ts)
        {
            // Seconds are dropped here: a picked time of 09:15:40 is stored as 09:15.
            this._personContacted.OccurredDateTime = new NodaTime.LocalDateTime(dt.Year, dt.Month, dt.Day, ts.Hours, ts.Minutes);
        }
    }
}
