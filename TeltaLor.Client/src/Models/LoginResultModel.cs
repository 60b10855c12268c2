/*
 * Plain data holder for a logon reply: auth token, return URL, result type and user details.
 */
namespace TeltaLor.Client.Models
{
    public class LoginResultModel
    {
        public string AuthToken { get; set; }
        public string ReturnUrl { get; set; }
        public string ResultType { get; set; }
        public UserInfo UserInfo { get; set; }
    }
}
