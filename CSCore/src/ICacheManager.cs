/*
 * Key-value store contract with Contains and Remove, plus one Save overload and one getter for
 * each of string, bool, float, int and long.
 */
namespace CSCore
{
    public interface ICacheManager
    {
        bool Contains(string aKey);

        void Save(string aKey, string aValue);

        void Save(string aKey, bool aValue);

        void Save(string aKey, float aValue);

        /// <summary>
        /// Overload resolution picks this method for an int such as 5 and the long overload for 5L,
        /// so the static type of the argument decides which Save runs.
        /// </summary>
        void Save(string aKey, int aValue);

        void Save(string aKey, long aValue);

        string GetString(string aKey);
        bool GetBoolean(string aKey);
        float GetFloat(string aKey);
        int GetInt(string aKey);
        long GetLong(string aKey);

        void Remove(string aKey);
    }
}
