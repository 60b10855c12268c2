/*
 * Plain data holder for a logon request: credentials, timezone, return URL, and descriptions of
 * the calling application and computer.
 */
namespace TeltaLor.Client.Models
{
    public class LoginModel
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Timezone { get; set; }
        public string ReturnUrl { get; set; }
        public string AppName { get; set; }
        public string AppVersion { get; set; }
        public string PcName { get; set; }
        public string OsDescription { get; set; }
        public string ComputerId { get; set; }
    }
}
