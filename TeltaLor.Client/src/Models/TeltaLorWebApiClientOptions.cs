/*
 * Settings that Create validates before it builds a client: client name, version, server
 * environment, computer id and authorization options, each marked Required. The authorization part
 * holds either a username and password or an auth token with a facility id. Each of its two value
 * constructors sets one of these pairs and clears the other credential fields. The username form
 * leaves FacilityId at Guid.Empty.
 */
using TeltaLor.Client.Common;
using TeltaLor.Client.Enumerations;
using System;
using System.ComponentModel.DataAnnotations;

namespace TeltaLor.Client.Models
{
    public class TeltaLorWebApiClientOptions
    {
        #region Properties

        [Required(ErrorMessage = "ClientName is required.")]
        public string ClientName { get; set; }

        [Required(ErrorMessage = "ClientVersion is required.")]
        public string ClientVersion { get; set; }

        [Required(ErrorMessage = "Environment is required.")]
        public TeltaLorApiServerEnvironment Environment { get; set; }

        [Required(ErrorMessage = "ComputerId is required.")]
        public string ComputerId { get; set; }

        [Required(ErrorMessage = "AuthorizationOptions is required.")]
        [ClientAuthorizationOptions]
        public TeltaLorWebApiClientAuthorizationOptions AuthorizationOptions { get; set; }

        #endregion

        public TeltaLorWebApiClientOptions() { }

        /// <summary>
        /// Sets only name, version and environment. ComputerId and AuthorizationOptions are both
        /// marked Required and stay null until the caller assigns them.
        /// </summary>
        public TeltaLorWebApiClientOptions(string clientName, string clientVersion, TeltaLorApiServerEnvironment environment)
            {
                ClientName = clientName;
                ClientVersion = clientVersion;
                Environment = environment;
            }
    }

    public class TeltaLorWebApiClientAuthorizationOptions
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string SSOToken { get; set; }
        public string AuthToken { get; set; }
        public Guid FacilityId { get; set; }

        public TeltaLorWebApiClientAuthorizationOptions() { }

        public TeltaLorWebApiClientAuthorizationOptions(string userName, string password)
        {
            Username = userName;
            Password = password;
            SSOToken = null;
            AuthToken = null;
        }

        /// <summary>
        /// Token form: it clears username, password and SSO token, so only the token and facility
        /// id are carried.
        /// </summary>
        public TeltaLorWebApiClientAuthorizationOptions(string authToken, Guid facilityId)
            {
                AuthToken = authToken;
                FacilityId = facilityId;
                Password = null;
                Username = null;
                SSOToken = null;
            }
        
    }
}
