using System.Collections.Generic;
using TeltaLor.Client.Enumerations;

namespace TeltaLor.Client {
    /// <summary>
    /// Defines the method signatures for a web api client that consume REST/JSON Responses for primary data transfer
    /// </summary>
    public interface IApiService {
        /// <summary>
        /// Lists the path names this service can call.
        /// </summary>
        List<string> GetAvailablePaths();
    }
}
