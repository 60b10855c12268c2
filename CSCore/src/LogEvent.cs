using System;

namespace CSCore
{
    public abstract class LogEvent : ModelBase
    {
        public bool DisplayedToUser { get; set; }

        public DateTime EventDateTime { get; set; }

        public string Details { get; set; }    // A developer can put some additional info in the log

        public LogEvent()
        {
            // Local time by default; LogExceptionEvent replaces it with UTC.
            EventDateTime = System.DateTime.Now;
        }
    }
}
