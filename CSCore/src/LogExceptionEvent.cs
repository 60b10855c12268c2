using System;

namespace CSCore
{
    public class LogExceptionEvent : LogEvent
    {
        private Exception _exception;

        public Exception TheException
        {
            get
            {
                return _exception;
            }
        }

        public LogExceptionEvent(Exception theException)
        {
            // Uses UTC instead of the base class's local time; ApplicationError reports it as
            // ErrorDateTime.
            EventDateTime = System.DateTime.UtcNow; //My method for timestamp is only there for error/usage logging
            _exception = theException;
        }

    }
}
