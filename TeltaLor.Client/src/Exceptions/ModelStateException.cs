/*
 * Exception carrying validation messages grouped by key. ToString returns them as plain text.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace TeltaLor.Client.Exceptions
{
    public class ModelStateException : Exception
    {
        public ModelStateException(string message) : base(message) { }
        public ModelStateException(Exception exception) : base(exception.Message) { }
        public Dictionary<string, IList<string>> Errors { get; set; }
        /// <summary>
        /// Keys are left out. Each message ends with a line break, and a blank line separates
        /// messages, so {"a":["x","y"]} gives "x\n\ny\n" with the platform newline. Null Errors
        /// gives "". The base type, message and stack trace are not included.
        /// </summary>
        public override string ToString()
        {
            if (Errors == null) return "";
            var buffer = new StringBuilder();
            foreach (var errorItem in Errors)
            {
                foreach (var error in errorItem.Value)
                {
                    if (buffer.Length > 0)
                    {
                        buffer.AppendLine();
                    }
                    buffer.Append(error).AppendLine();
                }
            }

            return buffer.ToString();
        }
    }
}
