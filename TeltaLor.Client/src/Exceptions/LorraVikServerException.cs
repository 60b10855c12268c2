/*
 * Exception for a failure reported by the server. Settable properties carry the server's stack
 * trace and exception type name.
 */
using System;

namespace TeltaLor.Client.Exceptions
{
    public class LorraVikServerException : Exception
    {
        public LorraVikServerException(string message) : base(message)
        {
        }

        /// <summary>
        /// Only the message is copied; the given exception does not become InnerException.
        /// </summary>
        public LorraVikServerException(Exception exception) : base(exception.Message)
        {
        }

        public string ServerStackTrace { get; set; }
        public string ServerExceptionType { get; set; }
    }
}
