/*
 * Wraps Json.NET behind one shared settings object that is built the first time it is needed.
 * Deserialize and Serialize each check the static field and call InitializeSettings while it is
 * still null, so callers need no setup step. The settings leave date-looking strings as strings
 * and register the NodaTime converters, so NodaTime types are written and read in their text form.
 */
using Newtonsoft.Json;
using NodaTime.Serialization.JsonNet;

namespace CSCore {
    public static class CSJsonConvert {

        /// <summary>
        /// This field is public, so a caller can assign its own settings. Once the field is
        /// non-null, the lazy initialization below is skipped and those settings are used as they
        /// are.
        /// </summary>
        public static JsonSerializerSettings _jss;

        public static T Deserialize<T>(string sourceString) {

            if (_jss == null) {
                InitializeSettings();
            }

            return JsonConvert.DeserializeObject<T>(sourceString, _jss);
        }

        public static string Serialize(object obj) {

            if (_jss == null) {
                InitializeSettings();
            }

            return JsonConvert.SerializeObject(obj, _jss);
        }

        static void InitializeSettings() {

            _jss = new JsonSerializerSettings();
            // This keeps ISO date strings as plain strings while reading. Otherwise Json.NET could
            // turn them into DateTime tokens before the NodaTime converters see them.
            _jss.DateParseHandling = DateParseHandling.None;
            _jss.Converters.Add(NodaConverters.IntervalConverter);
            _jss.Converters.Add(NodaConverters.LocalDateConverter);
            _jss.Converters.Add(NodaConverters.LocalDateTimeConverter);
            _jss.Converters.Add(NodaConverters.OffsetConverter);
            _jss.Converters.Add(NodaConverters.DurationConverter);
            _jss.Converters.Add(NodaConverters.RoundtripPeriodConverter);
            _jss.Converters.Add(NodaConverters.OffsetDateTimeConverter);
            _jss.Converters.Add(NodaConverters.InstantConverter);
        }

    }
}
