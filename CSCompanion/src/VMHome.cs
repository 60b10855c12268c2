/*
 * Exposes the signed-in user's profile plus device and environment details as read-only strings
 * for a home or about screen. The constructor captures the user info, app version, OS name and
 * version, and environment name once. The user-based properties return an empty string when no
 * user info was available. LastPasswordChange is the exception: it formats the stored date through
 * the app clock service each time it is read. No property here has a setter, so a bound view shows
 * whatever the getters return when they are read.
 */
using System.Text;

using TeltaLor.Clock;
using TeltaLor.Client.Models;

using CSCore;

namespace CSCompanion
{
    //------------------------------------------------------------------
    //------------------------------------------------------------------
    //------------------------------------------------------------------
    public class VMHome : VMBase
    {
        /// <summary>
        /// Snapshot of the signed-in user, which may be null; every user-based property below
        /// checks it before reading any member.
        /// </summary>
        private UserInfo _userInfo;
        private string _env;
        private string _appVersion;
        private string _OSNameVersion;

        /// <summary>
        /// Captures user, device and environment details once; later changes are not reflected.
        /// </summary>
        public VMHome()
        {
            _userInfo = SecurityManager.UserInfo;
            // Requires a platform IDeviceInfo registration with DependencyService, or the next
            // line fails on null.
            var deviceInfo = Xamarin.Forms.DependencyService.Get<IDeviceInfo>();
            _appVersion = deviceInfo.AppVersion();
            // Combines system name and version as "Name - Version", with a space, hyphen and space
            // between them.
            _OSNameVersion = string.Format("{0} - {1}", deviceInfo.SystemName(), deviceInfo.SystemVersion());
            // Keeps only the ToString text of the environment value, not the value itself.
            _env = SecurityManager.GetCurrentEnvironment().ToString();
        }

        //---------------------------
        public string Username
        {
            get
            {
                if (_userInfo == null)
                {
                    return "";
                }
                else
                {
                    return _userInfo.Username;
                }
            }
        }

        //---------------------------
        public string Organization
        {
            get
            {
                if (_userInfo == null)
                {
                    return "";
                }
                else
                {
                    // Guards only against a missing user, not a missing home organization.
                    return _userInfo.HomeOrganization.OrganizationName;
                }
            }
        }

        //---------------------------
        public string RoleTitles
        {
            get
            {
                // Joins role titles with ", ", e.g. "Nurse", "Admin" gives "Nurse, Admin".
                StringBuilder roleTitles = new StringBuilder();
                if (_userInfo == null)
                {
                    return "";
                }
                // RoleTitles must not be null when a user exists, or the loop throws.
                foreach (string role in _userInfo.RoleTitles)
                {
                    // The separator goes before every title except the first, so no trailing ", "
                    // is left.
                    if (roleTitles.Length > 0)
                    {
                        roleTitles.Append(", ");
                    }
                    roleTitles.Append(role);
                }
                return roleTitles.ToString();
            }
        }

        //---------------------------
        public string LastPasswordChange
        {
            get {
                // Reads the clock before the null checks, so App.clockService itself must be set.
                UserClockService userClockService = App.clockService.Clock;
                if (_userInfo == null || userClockService == null)
                {
                    return "";
                }
                else
                {
                    // The null check above uses the local copy, but this call reads
                    // App.clockService.Clock again.
                    return UserClockServiceFormatDefault.Format(App.clockService.Clock, _userInfo.LastPasswordChangeDate);
                }
            }
        }

        //---------------------------
        public string AppVersion
        {
            get { return _appVersion; }
        }

        //---------------------------
        public string Environment
        {
            get { return _env; }
        }

        //---------------------------
        public string TimezoneCode
        {
            // Returns the stored code unchanged, which may itself be null when the user exists.
            get { return _userInfo == null ? "" : _userInfo.TimezoneCode; }
        }

        //---------------------------
        public string OSNameVersion
        {
            get { return _OSNameVersion; }
        }
    }
}
