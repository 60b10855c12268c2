// Stand-in for the TeltaLor web API's data: the in-memory state of the stand-in server, loaded at
// start from seed.json and changed by the routes. Records keep the wire shape the client reads.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TeltaLorServer
{
    public sealed class ServerState
    {
        readonly Dictionary<string, string> _tokens = new Dictionary<string, string>(StringComparer.Ordinal);

        public JObject Data { get; }
        public TimeZoneInfo Zone { get; }
        public List<JObject> LoggedEvents { get; } = new List<JObject>();
        public List<JObject> PushTokens { get; } = new List<JObject>();
        public List<string> Requests { get; } = new List<string>();

        ServerState(JObject data)
        {
            Data = data;
            Zone = TimeZoneInfo.FindSystemTimeZoneById((string)Facility["TimezoneCode"]);
        }

        public static ServerState Load(string seedFile) => new ServerState(Parse(File.ReadAllText(seedFile)));

        /// <summary>
        /// Dates stay the strings they travel as, so they sort and come back unchanged.
        /// </summary>
        public static JObject Parse(string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                return JObject.Load(reader);
        }

        public JObject Facility => (JObject)Data["Facility"];

        /// <summary>
        /// One of the seed's lists, e.g. "Users" or "Messages"; an absent list is created empty.
        /// </summary>
        public JArray List(string name)
        {
            if (!(Data[name] is JArray list))
                Data[name] = list = new JArray();
            return list;
        }

        public IEnumerable<JObject> Records(string name) => List(name).Cast<JObject>();

        public JObject Find(string list, string key, string value) =>
            Records(list).FirstOrDefault(r => string.Equals((string)r[key], value, StringComparison.OrdinalIgnoreCase));

        public JObject UserByName(string username) => Find("Users", "Username", username);

        public JObject UserByContact(string contactId) => Find("Users", "ContactId", contactId);

        public string IssueToken(string username)
        {
            var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(20));
            _tokens[token] = username;
            return token;
        }

        public void EndToken(string token) => _tokens.Remove(token);

        public JObject UserForToken(string token) =>
            token != null && _tokens.TryGetValue(token, out var username) ? UserByName(username) : null;

        /// <summary>
        /// The facility's wall-clock time, as LocalDateTime values travel.
        /// </summary>
        public string LocalNow() => TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, Zone).ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);

        public string InstantNow() => DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);

        public static string NewId() => Guid.NewGuid().ToString();

        public static string FullName(JObject user) => (string)user["FirstName"] + " " + (string)user["LastName"];
    }
}
