/*
 * Formats multi-line trace text for api client calls and for the two exception types they raise,
 * with one Message overload per case. Each overload builds the text with a StringBuilder and
 * returns it without writing it anywhere.
 */
using System.Text;
using TeltaLor.Client.Exceptions;
using TeltaLor.Client.Models;
using Newtonsoft.Json;

namespace TeltaLor.Client.Common {
    /// <summary>
    /// Provides a set of static helper methods related to tracing for use in api client method
    /// </summary>
    public static class TraceHelper {
        public static string Message(string moduleName, string pathName, string url,
            TeltaLorWebApiClientHttpParms parameters = null) {
            var sb = new StringBuilder();
            sb.Append("Module / Service: ").Append(moduleName).AppendLine();
            sb.Append("Path: ").Append(pathName).AppendLine();
            sb.Append("Url: ").Append(url).AppendLine();
            // Query parameters are listed only when both parameters and its QuerystringParams are
            // non-null, one "Key: ..., Value: ..." line per entry.
            if (parameters != null) {
                if (parameters.QuerystringParams != null) {
                    sb.Append("Query Parameters: ").AppendLine();
                    foreach (var kvp in parameters.QuerystringParams) {
                        sb.AppendFormat("Key: {0}, Value: {1}", kvp.Key, kvp.Value).AppendLine();
                    } //end for each
                    // This check sits inside the querystring block, so a payload is included only
                    // when querystring parameters are present too.
                    if (!string.IsNullOrEmpty(parameters.Payload)) {
                        sb.Append("Payload: ").AppendLine().Append(parameters.Payload).AppendLine();
                    }
                }
            }
            return sb.ToString();
        }//end

        public static string Message(ModelStateException mse) {
            // The opening text ends without a line break, so the "Message:" label follows it on
            // the same line.
            var sb = new StringBuilder().Append("Trowing ModelStateException");
            sb.Append("Message: ").Append(mse.Message).AppendLine();           
            // The model state error detail comes from the exception's own ToString output.
            sb.Append("Model State Errors:").AppendLine().Append(mse.ToString());
            return sb.ToString();
        }//end

        public static string Message(LorraVikServerException csse) {
            var sb = new StringBuilder().Append("Trowing TeltaLorServerException");
            sb.Append("Message: ").Append(csse.Message).AppendLine();
            // The server-side exception type and stack trace are both read from properties carried
            // on the exception.
            sb.Append("Exception Type: ").Append(csse.ServerExceptionType).AppendLine();
            sb.Append("Server Stack Trace:").AppendLine().Append(csse.ServerStackTrace);
            return sb.ToString();
        }//end
    }//end class
}
