/*
 * Password change request with a confirmation and a Status string, plus the ModelBase id and
 * action fields.
 */
namespace CSCore
{
    public class UserPasswordChange : ModelBase
    {
        public UserPasswordChange()
        {
        }

        public string CurrentPassword {get;set;}

        public string NewPassword { get; set; }

        public string NewPasswordConfirmation { get; set; }

        public string Status { get; set; }
    }
}
