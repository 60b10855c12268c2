/*
 * Serializes a logged exception event by wrapping it in an ApplicationError and passing that to
 * CSJsonConvert. A null model yields an empty string.
 */
using Newtonsoft.Json;

namespace CSCore
{
    public class LogExceptionCustomSerializer: ICustomModelSerializer
    {
        public LogExceptionCustomSerializer()
        {
        }

        public string Serialize(ModelBase model)
        {
            string myJsonString = "";

            if (model != null)
            {
                // The cast requires a LogExceptionEvent. Any other ModelBase throws
                // InvalidCastException here.
                myJsonString = CSJsonConvert.Serialize(new ApplicationError((LogExceptionEvent)model));
            }

            
            return myJsonString;

        }
    }
}
