/*
 * Chooses the API server URL for a client from a JSON list in an embedded resource. Initialize
 * stores the client name, version and environment, loads the list, and keeps the first entry whose
 * version range contains the client version. GetApiServerUri then returns that entry's URL for the
 * stored environment. All state is static and shared, so a later Initialize replaces it for every
 * caller. GetApiServerUri must be called after Initialize has matched an entry, because it reads
 * _currentConfiguration without a null check.
 */
using TeltaLor.Client.Common;
using TeltaLor.Client.Configuration.Models;
using TeltaLor.Client.Enumerations;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TeltaLor.Client.Configuration
{
    public static class TeltaLorApiConfiguration
    {
     
        private static TeltaLorApiServerEnvironment _environemnt;
        private static string _clientVersion;
        private static string _clientName;
        private static List<TeltaLorApiConfigurationItem> _apiConfigurationItems;
        /// <summary>
        /// Stays null until an entry matches, and GetApiServerUri throws NullReferenceException
        /// while it is null.
        /// </summary>
        private static TeltaLorApiConfigurationItem _currentConfiguration;

        internal static void Initialize(string clientName, string clientVersion,
        TeltaLorApiServerEnvironment environment = TeltaLorApiServerEnvironment.Prod)
        {
            _clientName = clientName;
            _clientVersion = clientVersion;
            _environemnt = environment;
            LoadLocalConfiguration();
        }

        internal static string GetApiServerUri()
        {
            var retVal = "";
            // Returns "" when the entry lists no server for the environment. If several are
            // listed, the first wins.
            var serverItem = _currentConfiguration.ApiServers.Where(c => c.Environment == _environemnt).FirstOrDefault();
            if (serverItem != null)
            {
                retVal = serverItem.Url;
            }
            return retVal;
        }

        private static void LoadLocalConfiguration()
        {
            var json = ResourceHelper.ReadEmbeddedResource("TeltaLor.Client.Common.teltalor.api.configuration.base.json");
            _apiConfigurationItems = JsonConvert.DeserializeObject<List<TeltaLorApiConfigurationItem>>(json);
            SetCurrentConfiguration();
        }
        /// <summary>
        /// Entries are checked in file order and the first match wins, so the order decides between
        /// overlapping ranges. When nothing matches, the value from an earlier Initialize is left
        /// in place.
        /// </summary>
        private static void SetCurrentConfiguration()
        {
            if (_apiConfigurationItems != null && _apiConfigurationItems.Count > 0)
            {
                foreach (var item in _apiConfigurationItems)
                {

                    if (CurrentVersionBetween(item.MinVersion, item.MaxVersion))
                    {
                        _currentConfiguration = item;
                        break;
                    }
                }
            }

        }
        /// <summary>
        /// Both bounds are inclusive, and a null or empty bound counts as met. Client 2.1 with min
        /// "2.0" and max "2.1" gives comparisons 1 and 0, so it is valid. A client of "2.1.0"
        /// against max "2.1" compares as greater, because Version ranks an undefined build part
        /// below 0, so it falls outside. A malformed version string makes new Version throw.
        /// </summary>
        private static bool CurrentVersionBetween(string minVersion, string maxVersion)
        {
            var isValid = false;
            var maxComparison = 0;
            var minComparison = 0;
            var myVersion = new Version(_clientVersion);
            Version maxVer = null;
            Version minVer = null;
            if (minVersion != null && minVersion.Length > 0)
            {
                minVer = new Version(minVersion);
                minComparison = myVersion.CompareTo(minVer);
            }
            //Otherwise there is no minimum requirement for the version
            if (maxVersion != null && maxVersion.Length > 0)
            {
                maxVer = new Version(maxVersion);
                maxComparison = myVersion.CompareTo(maxVer);
            }
            //Otherwise there is no maximum 
            //so let's check it
            if (minComparison >= 0 && maxComparison <= 0)
            {
                isValid = true;
            }
            return isValid;
        }
    }
}
