/*
 * Builds the list of people contacted about a resident's incident record, sorted for display. It
 * also tracks whether to show a no-data message and whether a pull-to-refresh is still running.
 * ApplyPeopleContactedToViewModel replaces the list and ends refreshing, and
 * GetPersonContactedDetail later maps a selected row back to its underlying contact.
 */
using TeltaLor.Incidents.Models.ViewModels;
using CSCore;
using QuickMar.Security;
using System;
using System.Collections.Generic;
using System.Linq;



namespace CSCompanion
{
    public class VMIncidentPatientPeopleContacted : VMBase
    {
        private IList<VMIncidentPatientPersonContacted> _peopleContacted;
        private bool _displayNoDataFound;
        private bool _isRefreshing;
        private bool _userCanAdd;
        private string _residentsName;

        public VMIncidentPatientPeopleContacted()
        {
            this._displayNoDataFound = false;
            this._isRefreshing = false;
            var rights = new List<SecurityRight>() { SecurityRight.IncidentReportingManagement, SecurityRight.Contacts };
            // Add permission is worked out once, here, from the IncidentReportingManagement and
            // Contacts rights.
            _userCanAdd = this.UserHasRights(rights);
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

        public IList<VMIncidentPatientPersonContacted> PeopleContacted
        {
            get { return _peopleContacted; }
            set
            {
                this.SetProperty(ref _peopleContacted, value);
            }
        }

        public bool DisplayNoDataFound
        {
            get { return _displayNoDataFound; }
            set
            {
                this.SetProperty(ref _displayNoDataFound, value);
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

        public IncidentPatientContact GetPersonContactedDetail(Guid id)
        {
            // ApplyPeopleContactedToViewModel must have run first, and the id must belong to a row
            // in the current list; the first matching row's contact is returned.
            return this._peopleContacted.Where(pc => pc.Raw.Id == id).FirstOrDefault().Raw;
        }

        public void ApplyPeopleContactedToViewModel(IEnumerable<IncidentPatientContact> peopleContacted)
        {
			var vmPeopleContacted = new List<VMIncidentPatientPersonContacted>();

			if (peopleContacted != null && peopleContacted.Count() > 0)
            {
                // Sorted by display name, descending: "Adams" and "Baker" are listed as "Baker",
                // then "Adams".
                foreach (var pc in peopleContacted.OrderByDescending(pc => pc.DisplayName))
                {
                    var d = new VMIncidentPatientPersonContacted(pc);
					vmPeopleContacted.Add(d);
                }

                this.DisplayNoDataFound = false;
            }
            else
            {
                this.DisplayNoDataFound = true;
            }

            // The list is assigned in both branches, so empty or null input leaves an empty list
            // rather than null, and IsRefreshing always ends false.
            this.PeopleContacted = vmPeopleContacted;
            this.IsRefreshing = false;
        }
    }
}
