/*
 * Holds the Json.NET settings shared by the client. They are created lazily on the first Serialize
 * or Deserialize call and then reused. They keep date-like strings unparsed and add NodaTime
 * converters, so NodaTime types round-trip as text.
 */
using Newtonsoft.Json;
using NodaTime.Serialization.JsonNet;
using System;

namespace TeltaLor.Client.Common
{
    public static class CSJsonConvert
    {
        /// <summary>
        /// This field is public and writable. Setting it to null makes the next Serialize or
        /// Deserialize call rebuild the defaults.
        /// </summary>
        public static JsonSerializerSettings _jss = null;
        public static T Deserialize<T>(string sourceString)
        {
            if (_jss == null)
            {
                InitializeSettings();
            }
            return JsonConvert.DeserializeObject<T>(sourceString, _jss);
        }

        public static string Serialize(Object obj)
        {
            if (_jss == null)
            {
                InitializeSettings();
            }
            return JsonConvert.SerializeObject(obj, _jss);
        }

        private static void InitializeSettings()
        {
            _jss = new JsonSerializerSettings();
            // With None, date strings stay strings, so the NodaTime converters read them instead
            // of Json.NET turning them into DateTime first.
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
