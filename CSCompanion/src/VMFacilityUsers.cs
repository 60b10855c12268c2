/*
 * Holds the user items for a facility list, together with flags for an ongoing refresh and an
 * empty result. PrepareUsersForDisplay turns FacilityUser records into a new list sorted by last
 * name, replaces Users with it as a whole and then clears IsRefreshing. Selection state lives on
 * each item, so SelectedUser and ClearSelections work by scanning the current Users list.
 */
using System.Collections.Generic;
using System.Linq;

using CSCore;

namespace CSCompanion
{
    //--------------------------------------------------------------
    //--------------------------------------------------------------
    //--------------------------------------------------------------
    public class VMFacilityUsers : VMBase
    {
        private bool _isRefreshing;
        private bool _displayNoDataFound;
        private IList<VMFacilityUser> _users;

        //------------------------------------------------
        //------------------------------------------------
        //------------------------------------------------
        // Properties
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set { SetProperty(ref _isRefreshing, value); }
        }

        //-------------------------------------
        public bool DisplayNoDataFound
        {
            get { return _displayNoDataFound; }
            set { SetProperty(ref _displayNoDataFound, value); }
        }

        //-------------------------------------
        public IList<VMFacilityUser> Users
		{
			get { return _users; }
			set { SetProperty(ref _users, value); }
		}

        public VMFacilityUser SelectedUser
        {
            // Returns the first selected item in list order, or null when none is selected.
            get { return Users.FirstOrDefault(u => u.IsSelected); }
        }

        //------------------------------------------------
        //------------------------------------------------
        //------------------------------------------------
        // Constructor
        public VMFacilityUsers() : base()
        {
            // Starting with an empty list lets SelectedUser and ClearSelections run before any
            // data has been loaded.
            Users = new List<VMFacilityUser>();
        }

        //--------------------------------------
        public void ClearSelections()
        {
            foreach(VMFacilityUser user in Users)
            {
                user.UnSelect();
            }
        }

        //-------------------------------------
        public void PrepareUsersForDisplay(IList<FacilityUser> users)
        {
            // If the input is empty, this list stays empty, so Users becomes an empty list rather
            // than null.
            List<VMFacilityUser> items = new List<VMFacilityUser>();

            // An empty input sets the no-data flag; a non-empty one clears it.
            if (users.Count < 1)
            {
                this.DisplayNoDataFound = true;
            }
            else
            {
                this.DisplayNoDataFound = false;
                // OrderBy is a stable sort, so users who share a last name keep their input order.
                // First names are not used as a tiebreaker.
                foreach (FacilityUser user in users.OrderBy(u => u.LastName))
                {
                    items.Add(new VMFacilityUser(user));
                }
            }

            // Replacing the list drops any selection made on the old items.
            this.Users = items;
            // The refresh flag is cleared last, after the data and the no-data flag are already
            // set.
            this.IsRefreshing = false;
        }
    }
}
