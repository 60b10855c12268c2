/*
 * Turns a list of incidents into view models for display, with flags for the no-data message, the
 * pull-to-refresh spinner and whether the user may add incidents. Callers pass a list to
 * ApplyIncidentsToViewModelList, which hands it to LoadIncidents. That filters and orders the
 * incidents, wraps each one, then sets Incidents and DisplayNoDataFound. Each load that returns
 * normally ends by clearing IsRefreshing.
 */
using TeltaLor.Incidents.Models.ViewModels;
using CSCore;
using QuickMar.Security;
using System.Collections.Generic;
using System.Linq;

namespace CSCompanion
{
    /// <summary>
    /// Open incidents for the organization, newest first.
    /// </summary>
    public class VMOrganizationIncidents : VMBase
    {
        /// <summary>
        /// Stays null until a non-null list is loaded. A later null load does not reset it.
        /// </summary>
        IList<VMIncident> _incidents = null;

        bool _displayNoDataFound;
        private bool _isRefreshing;
        private bool _userCanAdd = false;

        /// <summary>
        /// The add right is worked out once, when the list is built.
        /// </summary>
        public VMOrganizationIncidents()
        {
            DisplayNoDataFound = false;
            IsRefreshing = false;
            var user = SecurityManager.UserInfo;
            // Adding needs only the Incidents security right.
            var rights = new List<SecurityRight>() { SecurityRight.Incidents };
            _userCanAdd = UserHasRights(rights);
        }

        public bool UserCanAdd { get { return _userCanAdd; } }

        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set { SetProperty(ref _isRefreshing, value); }
        }

        public IList<VMIncident> Incidents
        {
            get { return _incidents; }
            set { SetProperty(ref _incidents, value); }
        }

        public bool DisplayNoDataFound
        {
            get { return _displayNoDataFound; }
            set { SetProperty(ref _displayNoDataFound, value); }
        }

        public void ApplyIncidentsToViewModelList(List<Incident> incidents)
        {
            LoadIncidents(incidents);
        }

        private void LoadIncidents(List<Incident> incidents)
        {
            if (incidents != null)
            {
                // Incidents marked "completed", in any case, are left out. A null Status throws.
                incidents = incidents.Where(i => !i.Status.Equals("completed", System.StringComparison.CurrentCultureIgnoreCase)).OrderByDescending(i => i.IncidentDateTime).ToList();

                List<VMIncident> vmIncidents = new List<VMIncident>();

                foreach (Incident incident in incidents)
                {
                    var vmIncident = new VMIncident(incident);
                    vmIncidents.Add(vmIncident);
                }

                // Incidents is replaced with a new list object, not changed in place.
                Incidents = vmIncidents;
                // An empty input, or one where every incident is completed, sets Incidents to an
                // empty list and shows the no-data message.
                if (Incidents.Count > 0)
                {
                    DisplayNoDataFound = false;
                }
                else
                {
                    DisplayNoDataFound = true;
                }
            }
            else
            {
                // A null input keeps the previous Incidents and only shows the no-data message.
                DisplayNoDataFound = true;
            }
            // Reached from both branches, so the spinner stops even for a null input.
            IsRefreshing = false;
        }
    }
}
