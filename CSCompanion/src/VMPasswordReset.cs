/*
 * Wraps a facility user for a password reset form. It exposes read-only identity fields from the
 * user and a bindable NewPassword entry.
 */
using TeltaLor.Client.Models;
using CSCore;
using TeltaLor.Clock;

namespace CSCompanion
{
    public class VMPasswordReset : VMBase
    {
        private VMFacilityUser _user;
        private string _newPassword;

        public VMPasswordReset(VMFacilityUser user)
        {
            _user = user;
        }

        public string UserId
        {
            get { return _user.Id; }
        }
        public string FirstName
        {
            get { return _user.FirstName; }
        }
        public string LastName
        {
            get { return _user.LastName; }
        }
        public string FullName
        {
            // Joins the names with one space. Concatenation treats a null part as empty, so a
            // missing last name leaves a trailing space.
            get { return _user.FirstName + " " + _user.LastName; }
        }
        public string NewPassword
        {
            get { return _newPassword; }
            set
            {
                SetProperty(ref _newPassword, value);
            }
        }
    }
}
