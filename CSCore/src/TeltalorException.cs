/*
 * Builds error-report records from logged exceptions and defines the app's own exception type.
 * ApplicationError copies the event's timestamp and displayed flag, reads the app version and
 * device name through DependencyService, and names the OS. It then fills the error name,
 * description and stack text, either from CSException's own formatting or from a plain exception's
 * members. CSException records a function name. Its ToString and AdditionalInformation look at the
 * inner exception first, treat LorraVikServerException and ModelStateException specially, and fall
 * back to this exception's own message or stack trace.
 */
using System;
using System.Text;
using TeltaLor.Client.Exceptions;
using Xamarin.Forms;


namespace CSCore
{
    public class ApplicationError
    {
        public ApplicationError(LogExceptionEvent logExcpetion)
        {
            ErrorDateTime = logExcpetion.EventDateTime; //UTC Time in db
            // Taken when the report is built, not when the event happened.
            LocalDateTime = DateTime.Now;

            DisplayedToUser = logExcpetion.DisplayedToUser;

            ProgramName = "TeltaLor Companion";
            // An IDeviceInfo implementation must be registered with DependencyService, and it is
            // resolved again on the next line for the device name.
            ProgramVersion = DependencyService.Get<IDeviceInfo>().AppVersion();
            PCName = DependencyService.Get<IDeviceInfo>().DeviceName();

            // Any other platform leaves OSDesc null.
            switch (Xamarin.Forms.Device.RuntimePlatform)
            {
                case Xamarin.Forms.Device.iOS:
                    OSDesc = "iOS";
                    break;
                case Xamarin.Forms.Device.Android:
                    OSDesc = "Android";
                    break;
            }

            // Without an exception, the name, description, stack text, details and hash all stay
            // unset.
            if (logExcpetion.TheException != null)
            {

                var ex = logExcpetion.TheException;
                if (ex is CSException)
                {
                    var csException = ex as CSException;

                    // When an inner exception exists, its type is reported, so a wrapped failure
                    // appears under its own type name.
                    ErrorName = csException.InnerException != null ? csException.InnerException.GetType().Name : csException.GetType().Name;

                    var errorDesc = csException.ToString();

                    if (!string.IsNullOrWhiteSpace(errorDesc))
                    {
                        // Text longer than 500 characters is cut to its first 498. For example,
                        // 600 characters become 498, while exactly 500 are kept whole.
                        ErrorDescription = errorDesc.Length > 500 ? errorDesc.Substring(0, 498) : errorDesc;
                    }
                    else
                    {
                        ErrorDescription = "No error description was provided by exception";
                    }

                    // For a CSException, StackTrace holds AdditionalInformation. That can be a
                    // server stack trace or a placeholder sentence rather than the local trace.
                    StackTrace =  csException.AdditionalInformation;
                }
                else
                {
                    ErrorName = ex.GetType().Name;
                    ErrorDescription = ex.Message.Length > 500 ? ex.Message.Substring(0, 498) : ex.Message;
                    StackTrace = ex.StackTrace;
                }

                Details = logExcpetion.Details;
                // A value of 0 here stands for no stack text.
                StackTraceHash = StackTrace != null ? StackTrace.GetHashCode() : 0;
            }
        }

        public string ProgramName { get; set; }

        public string ProgramVersion { get; set; }

        public string ErrorName { get; set; }

        public string ErrorDescription { get; set; }

        public DateTime ErrorDateTime { get; set; }

        public DateTime LocalDateTime { get; set; }

        public string StackTrace { get; set; }

        public int StackTraceHash { get; set; }

        public string Details { get; set; }

        public int ProcessId { get; set; }

        public string PCName { get; set; }

        public string OSDesc { get; set; }

        public  bool  DisplayedToUser { get; set; }
    }

    /// <summary>
    /// Exception that also records the name of the function that raised it. Its text helpers prefer
    /// details from the inner exception.
    /// </summary>
    public class CSException : Exception
    {
        public CSException()
                : base()
        {
        }

        public CSException(string aMessage) :
                base(aMessage)
        {
        }

        public CSException(string function, string aMessage) :
            base(aMessage)
        {
            FunctionName = function;
        }

        public CSException(string function, string aMessage, Exception sourceException) :
                base(aMessage, sourceException)
        {
            FunctionName = function;
        }

        /// <summary>
        /// The wrapped exception's message becomes this exception's message, so sourceException
        /// must be non-null.
        /// </summary>
        public CSException(string function, Exception sourceException) :
            base(sourceException.Message, sourceException)
        {
            FunctionName = function;
        }

        public string FunctionName { get; set; }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // With no name given, the first line reads "Function: Unknown", followed by the
            // GetErrorInfo text.
            string functionName = !string.IsNullOrEmpty(FunctionName) ? FunctionName : "Unknown";

            sb.AppendLine("Function: " + functionName);

            sb.AppendLine(GetErrorInfo());

            return sb.ToString();
        }

        /// <summary>
        /// Gives the server stack trace for a LorraVikServerException. It gives the inner stack
        /// trace for a ModelStateException or for any other inner exception that has one. Otherwise
        /// it gives this exception's own trace, or failing that the placeholder sentence.
        /// </summary>
        public string AdditionalInformation 
        {
            get
            {
                string stackTrace = "No Addition Information Available";

                if (this.InnerException != null)
                {
                    if (this.InnerException is LorraVikServerException)
                    {
                        stackTrace = (this.InnerException as LorraVikServerException).ServerStackTrace;
                    }
                    else if (this.InnerException is TeltaLor.Client.Exceptions.ModelStateException)
                    {
                        stackTrace = (this.InnerException as ModelStateException).StackTrace;
                    }
                    else if(!String.IsNullOrEmpty(InnerException.StackTrace))
                    {
                        stackTrace = InnerException.StackTrace;
                    }
                }
                else if (!String.IsNullOrEmpty(this.StackTrace))
                {
                    stackTrace = StackTrace;
                }


                return stackTrace;
            }


        }


        /// <summary>
        /// Returns the message part of ToString. It is built from the inner exception when there is
        /// one, and from this exception otherwise.
        /// </summary>
        private string GetErrorInfo()
        {
            string errMessage = "";

            if (this.InnerException != null)
            {
                if (this.InnerException is LorraVikServerException)
                {
                    StringBuilder sb = new StringBuilder();
                    LorraVikServerException ex = this.InnerException as LorraVikServerException;

                    // Produces two lines: the server's exception type and then its message.
                    sb.Append("ExceptionType:" + ex.ServerExceptionType).AppendLine();
                    sb.Append("ExceptionMessage:" + ex.Message).AppendLine();

                    errMessage = sb.ToString();

                }
                else if (this.InnerException is TeltaLor.Client.Exceptions.ModelStateException)
                {
                    StringBuilder sb = new StringBuilder();
                    TeltaLor.Client.Exceptions.ModelStateException ex = this.InnerException as TeltaLor.Client.Exceptions.ModelStateException;

                    sb.Append("Model State Exception").AppendLine();

                    // Each error entry is appended through its own ToString, one entry per line.
                    foreach(var kvp in ex.Errors)
                    {
                        sb.Append(kvp).AppendLine();
                    }

                    errMessage = sb.ToString();

                }
                else
                {
                    // An empty message falls back to a fixed sentence, so this part of the report
                    // is never blank.
                    errMessage = !string.IsNullOrEmpty(this.InnerException.Message) ? this.InnerException.Message : "No exception message provided";
                }

            }
            else
            {
                errMessage = !string.IsNullOrEmpty(this.Message) ? this.Message : "No exception message provided";
            }

            return errMessage;
        }
    }
}
