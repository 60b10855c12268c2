/*
 * Stores and reads typed key/value pairs in a private Android shared-preferences file, so shared
 * code can cache small values through the ICacheManager service registered below. Each Get returns
 * a fixed default when the key is absent. Each Save or Remove opens its own editor, changes one
 * entry and commits it before returning.
 */
using System;
using Android.Content;
using CSCore;

[assembly: Xamarin.Forms.Dependency(typeof(CSCompanion.Droid.CSCacheManager_Droid))]

namespace CSCompanion.Droid
{
    public class CSCacheManager_Droid : ICacheManager
    {

        ISharedPreferences _contextPref;

        public CSCacheManager_Droid()
        {
            // Every instance opens the same preferences file, named CacheFileName and private to
            // this app, so a value written through one instance can be read through any other.
            _contextPref = Android.App.Application.Context.GetSharedPreferences("CacheFileName", FileCreationMode.Private);
        }

        public bool Contains(string aKey)
        {
            return _contextPref.Contains(aKey);
        }

        public bool GetBoolean(string aKey)
        {
            return _contextPref.GetBoolean(aKey, false);
        }

        public float GetFloat(string aKey)
        {
            // A missing key yields -1, the same as a stored -1, so callers that must tell the two
            // apart need to check Contains first. GetInt and GetLong follow the same rule, and
            // GetBoolean returns false for a missing key.
            return _contextPref.GetFloat(aKey, -1f);
        }

        public int GetInt(string aKey)
        {
            return _contextPref.GetInt(aKey, -1);
        }

        public long GetLong(string aKey)
        {
            return _contextPref.GetLong(aKey, -1L);
        }

        public string GetString(string aKey)
        {
            return _contextPref.GetString(aKey, "");
        }

        public void Remove(string aKey)
        {
            var editor = _contextPref.Edit();
            editor.Remove(aKey);
            editor.Commit();
        }

        public void Save(string aKey, long aValue)
        {
            var editor = _contextPref.Edit();
            editor.PutLong(aKey, aValue);
            editor.Commit();
        }

        public void Save(string aKey, int aValue)
        {
            var editor = _contextPref.Edit();
            editor.PutInt(aKey, aValue);
            editor.Commit();
        }

        public void Save(string aKey, float aValue)
        {
            var editor = _contextPref.Edit();
            editor.PutFloat(aKey, aValue);
            editor.Commit();
        }

        public void Save(string aKey, bool aValue)
        {
            var editor = _contextPref.Edit();
            editor.PutBoolean(aKey, aValue);
            editor.Commit();
        }

        public void Save(string aKey, string aValue)
        {
            var editor = _contextPref.Edit();
            editor.PutString(aKey, aValue);
            editor.Commit();
        }

    }
}
