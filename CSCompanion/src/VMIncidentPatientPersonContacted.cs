/*
 * Wraps one contact made about a patient as a list row, exposing its fields read-only along with
 * two display strings built from them. The row keeps the contact object it was given and reads
 * every value live from that object.
 */
using TeltaLor.Clock;
using TeltaLor.Incidents.Models.ViewModels;
using NodaTime;
using System;
using System.Collections.Generic;
using QuickMar.Security;


namespace CSCompanion
{
    public class VMIncidentPatientPersonContacted : VMBase
    {
        private IncidentPatientContact _personContacted;
        private bool _userCanEdit;
        private string _residentsName;

        public VMIncidentPatientPersonContacted(IncidentPatientContact personContacted)
        {
            this._personContacted = personContacted;
            var rights = new List<SecurityRight>() { SecurityRight.IncidentReportingManagement, SecurityRight.Contacts };
            // Each row checks the IncidentReportingManagement and Contacts rights once, at
            // construction.
            this._userCanEdit = this.UserHasRights(rights);
        }

        public IncidentPatientContact Raw
        {
            get
            {
                return this._personContacted;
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
                // Example: type "Nurse" with specialty "Wound" gives "Nurse / Wound"; with no
                // specialty it is just "Nurse".
                if (string.IsNullOrEmpty(this.Specialty))
                {
                    return this.ContactType;
                }
                return this.ContactType + " / " + this.Specialty;
            }
        }

		public Guid Id
		{
			get
			{
				return _personContacted.Id;
			}
		}

		public string DisplayName
		{
			get
			{
				return _personContacted.DisplayName;
			}
		}

		public string ContactType
		{
			get
			{
				return _personContacted.ContactType;
			}
		}

		public string Specialty
		{
			get
			{
				return _personContacted.Specialty;
			}
		}

		public string Result
		{
			get
			{
				return _personContacted.Result;
			}
		}

		public string Notes
		{
			get
			{
				return _personContacted.Notes;
			}
		}

        public LocalDateTime When
		{
			get
			{
				return _personContacted.OccurredDateTime;
			}
		}

		public string FormattedWhen
		{
			get
			{
				// Formatting is relative to the app's shared clock service, so that service must
				// be set up before this property is read.
				return UserClockServiceSmartFormat.SmartDateTime(App.clockService.Clock, _personContacted.OccurredDateTime);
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

    }
}
