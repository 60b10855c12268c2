/*
 * Holds the three password fields of a change-password form, and ModelValid checks them before a
 * submit. LastPasswordChange formats the signed-in user's last change date with the app clock.
 * IsSubmitting is a bindable flag with no logic of its own.
 */
using System;
using TeltaLor.Client.Models;
using CSCore;
using TeltaLor.Clock;

namespace CSCompanion
{
    public class VMPasswordChange : VMBase
    {
        private UserInfo _userInfo;

        private bool _isSubmitting;
        private string _currentPassword;
        private string _newPassword;
        private string _confirmPassword;

        public VMPasswordChange()
        {
            // The user info is read once here. LastPasswordChange uses this stored reference, not
            // a fresh read.
            _userInfo = SecurityManager.UserInfo;
        }

        public string CurrentPassword
        {
            get { return _currentPassword; }
            set
            {
                SetProperty(ref _currentPassword, value);
            }
        }

        public string NewPassword
        {
            get { return _newPassword; }
            set
            {
                SetProperty(ref _newPassword, value);
            }
        }


        public string ConfirmPassword
        {
            get { return _confirmPassword; }
            set
            {
                SetProperty(ref _confirmPassword, value);
            }
        }

        public bool IsSubmitting
        {
            get { return _isSubmitting; }
            set
            {
                SetProperty(ref _isSubmitting, value);
            }
        }

        public bool ModelValid()
        {
            bool isValid = true;

            // The model is invalid if any field is null or empty, or if the new and confirmation
            // values differ. The comparison is ordinal and case-sensitive, so "Abc" and "abc" do
            // not match.
            if (string.IsNullOrEmpty(CurrentPassword) || string.IsNullOrEmpty(NewPassword) || string.IsNullOrEmpty(ConfirmPassword))
            {
                isValid = false;
            }
            else if (!NewPassword.Equals(ConfirmPassword))
            {
                isValid = false;
            }

            return isValid;
        }

        public string LastPasswordChange
        {
            get
            {
                UserClockService cs = App.clockService.Clock;

                // Returns an empty string instead of formatting when no user info was captured or
                // no clock is set.
                if (_userInfo == null || cs == null)
                {
                    return "";
                }

                return UserClockServiceFormatDefault.Format(App.clockService.Clock, _userInfo.LastPasswordChangeDate);
            }
        }
    }

}
