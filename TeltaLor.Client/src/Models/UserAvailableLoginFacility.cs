/*
 * Login facility data with one extra boolean flag, IsTeltaLorActive.
 */
namespace TeltaLor.Client.Models
{
    public class UserAvailableLoginFacility : UserLoginFacility
    {
        public virtual bool IsTeltaLorActive { get; set; }
    }
}
