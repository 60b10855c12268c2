/*
 * Holds the current password, the new password and its confirmation as plain strings, with no
 * checks here.
 */
namespace CSCore
{
    public class PasswordChange
    {
        public PasswordChange()
        {
        }

        public string CurrentPassword { get; set; }

        public string NewPassword { get; set; }

        public string NewPasswordConfirmation { get; set; }
    }
}
