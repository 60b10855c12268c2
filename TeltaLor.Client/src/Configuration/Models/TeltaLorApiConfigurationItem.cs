/*
 * One version-range entry of the embedded configuration. When the client version lies within
 * MinVersion and MaxVersion, its ApiServers list supplies the server URLs.
 */
using System.Collections.Generic;

namespace TeltaLor.Client.Configuration.Models
{
    internal class TeltaLorApiConfigurationItem
    {
        public string MinVersion { get; set; }
        public string MaxVersion { get; set; }
        public string SupportedMessage { get; set; }
        public List<TeltaLorApiServerItem> ApiServers { get; set; }
    }
}
