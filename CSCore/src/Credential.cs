using NodaTime;
using Newtonsoft.Json;
using TeltaLor.Client;

namespace CSCore
{
    /// <summary>
    /// Login payload carrying the user name and password along with app, device and time zone
    /// details.
    /// </summary>
    public class Credential : ModelBase
    {

        public Credential()
        {
            RememberMe = false;
        }

        /// <summary>
        /// RememberMe is off unless the caller turns it on.
        /// </summary>
        public Credential(string aUserName, string aPassword, bool rememberMe = false)
        {
            Username = aUserName;
            Password = aPassword;
            RememberMe = rememberMe;
        }

        public string Username { get; set; }

        public string Password { get; set; }

        public bool RememberMe { get; set; }

        public string Timezone { get; set; }

        public string AppName { get; set; }

        public string AppVersion { get; set; }

        public string OsDescription { get; set; }

        //These are not ued yet on the server. Using Computer_Id and pc_name long before computerid and pcname were available
        public string ComputerId { get; set; }
        public string PcName { get; set; }
    }
}
