/*
 * Per-request inputs: values substituted into endpoint URL placeholders, and a body string sent as
 * JSON by POST and PUT.
 */
using System.Collections.Generic;

namespace TeltaLor.Client.Models
{
    public class TeltaLorWebApiClientHttpParms
    {
        #region Properties

        public Dictionary<string, string> QuerystringParams { get; set; }
        public string Payload { get; set; }

        #endregion
    }
}
