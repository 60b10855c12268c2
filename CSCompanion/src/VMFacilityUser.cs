/*
 * Presents one FacilityUser as a selectable item. Each property reads straight from the wrapped
 * user on every access, so nothing is copied or cached here. The password-reset permission is
 * decided by the inherited rights check rather than by this user's own role.
 */
using System.Collections.Generic;

using TeltaLor.Client.Models;
using TeltaLor.Incidents.Models.ViewModels;

using CSCore;

using QuickMar.Security;

namespace CSCompanion
{
    //--------------------------------------------------------------
    //--------------------------------------------------------------
    //--------------------------------------------------------------
    public class VMFacilityUser : VMSelectableItem
    {
        private FacilityUser _user;

        /// <summary>
        /// The user is stored without a null check, and every getter dereferences it.
        /// </summary>
        public VMFacilityUser(FacilityUser user)
        {
            _user = user;
        }

        //--------------------------------------------------------------
        //--------------------------------------------------------------
        // Properties
        //-------------------------------------------
        public string Id
        {
            get { return _user.Id; }
        }

        //-------------------------------------------
        public string FirstName
        {
            get { return _user.FirstName; }
        }

        //-------------------------------------------
        public string LastName
        {
            get { return _user.LastName; }
        }

        //-------------------------------------------
        public string Name
        {
            get
            {
                // Builds "Last, First". For example, Doe and Ann give "Doe, Ann". A null part
                // concatenates as an empty string, so a missing first name gives "Doe, ".
                return _user.LastName + ", " + _user.FirstName;
            }
        }

        //-------------------------------------------
        public string Role
        {
            get { return _user.Role; }
        }

        //-------------------------------------------
        public bool UserCanResetPassword
        {
            get
            {
                var ui = SecurityManager.UserInfo;
                // The only right checked is SecurityView, passed to the inherited UserHasRights.
                var securityRights = new List<SecurityRight>() { SecurityRight.SecurityView };
                return UserHasRights(securityRights);
            }
        }
    }
}
