// Stand-ins for the services the Android head registers with DependencyService (CSCompanion.Droid):
// the preferences cache, device information, sounds, the camera helper and the push-notification
// token. They keep their state in the phone's data folder (CSCOMPANION_DATA).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using CSCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Media.Abstractions;

namespace CompanionHost
{
    /// <summary>
    /// The app's preferences, kept in cache.json in the data folder so that a restart finds them.
    /// Missing keys read as "", -1 or false, as Android's SharedPreferences defaults the app asks for.
    /// </summary>
    public sealed class FileCacheManager : ICacheManager
    {
        readonly string _file;
        readonly Dictionary<string, JToken> _values;

        public FileCacheManager(string dataFolder)
        {
            _file = Path.Combine(dataFolder, "cache.json");
            _values = File.Exists(_file)
                ? JsonConvert.DeserializeObject<Dictionary<string, JToken>>(File.ReadAllText(_file))
                : new Dictionary<string, JToken>();
        }

        public bool Contains(string aKey) { lock (_values) return _values.ContainsKey(aKey); }

        public void Save(string aKey, string aValue) => Store(aKey, aValue);
        public void Save(string aKey, bool aValue) => Store(aKey, aValue);
        public void Save(string aKey, float aValue) => Store(aKey, aValue);
        public void Save(string aKey, int aValue) => Store(aKey, aValue);
        public void Save(string aKey, long aValue) => Store(aKey, aValue);

        public string GetString(string aKey) => Read(aKey, "");
        public bool GetBoolean(string aKey) => Read(aKey, false);
        public float GetFloat(string aKey) => Read(aKey, -1f);
        public int GetInt(string aKey) => Read(aKey, -1);
        public long GetLong(string aKey) => Read(aKey, -1L);

        public void Remove(string aKey)
        {
            lock (_values)
            {
                _values.Remove(aKey);
                Write();
            }
        }

        void Store(string key, JToken value)
        {
            lock (_values)
            {
                _values[key] = value;
                Write();
            }
        }

        T Read<T>(string key, T missing)
        {
            lock (_values)
                return _values.TryGetValue(key, out var value) ? value.ToObject<T>() : missing;
        }

        void Write() => File.WriteAllText(_file, JsonConvert.SerializeObject(_values, Formatting.Indented));
    }

    /// <summary>
    /// An Android phone with a screen lock set, running the app's own version.
    /// </summary>
    public sealed class StandInDeviceInfo : IDeviceInfo
    {
        public string DeviceName() => "CompanionHost";
        public string SystemName() => "Android";
        public string SystemVersion() => "13";
        public string AppVersion() => typeof(CSCompanion.App).Assembly.GetName().Version.ToString();
        public bool IsPasscodeSet() => true;
    }

    /// <summary>
    /// Sounds are printed on the phone's output, as the phone would play them once.
    /// </summary>
    public sealed class PrintedSound : ICSSound
    {
        public void PlayAlarm() => Phone.Current.Out.WriteLine("(the phone plays the alarm sound)");
        public void PlayNotification() => Phone.Current.Out.WriteLine("(the phone plays the notification sound)");
    }

    /// <summary>
    /// The camera helper: the photo is handed on as taken, and a photo folder can be emptied.
    /// </summary>
    public sealed class StandInCamera : ICSCamera
    {
        public byte[] ResizeImage(MediaFile theFile) => File.ReadAllBytes(theFile.Path);

        public void DeletePhotos(string path)
        {
            foreach (var file in Directory.GetFiles(Path.GetDirectoryName(path)))
                File.Delete(file);
        }
    }

    /// <summary>
    /// The push-notification token of this phone, made once and kept in the data folder.
    /// </summary>
    public sealed class StandInPushNotification : IPushNotificationDroid
    {
        readonly string _token;

        public StandInPushNotification(string dataFolder)
        {
            var file = Path.Combine(dataFolder, "push-token");
            if (!File.Exists(file))
                File.WriteAllText(file, Guid.NewGuid().ToString("N"));
            _token = File.ReadAllText(file).Trim();
        }

        public string GetToken() => _token;
    }
}
