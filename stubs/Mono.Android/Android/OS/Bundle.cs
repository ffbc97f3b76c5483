// Stand-in for Mono.Android: Android.OS.Bundle, named values carried by an intent.
using System.Collections.Generic;

namespace Android.OS
{
    /// <summary>
    /// A map from keys to strings, string arrays and parcelables.
    /// </summary>
    public class Bundle
    {
        private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

        /// <summary>
        /// The keys held.
        /// </summary>
        public ICollection<string> KeySet()
        {
            return m_Values.Keys;
        }

        /// <summary>
        /// Whether the key is held.
        /// </summary>
        public bool ContainsKey(string key)
        {
            return m_Values.ContainsKey(key);
        }

        /// <summary>
        /// The value of the key whatever its kind, or null.
        /// </summary>
        public object Get(string key)
        {
            m_Values.TryGetValue(key, out var value);
            return value;
        }

        /// <summary>
        /// The string of the key, or null.
        /// </summary>
        public string GetString(string key)
        {
            return Get(key) as string;
        }

        /// <summary>
        /// Holds a string.
        /// </summary>
        public void PutString(string key, string value)
        {
            m_Values[key] = value;
        }

        /// <summary>
        /// Holds a string array.
        /// </summary>
        public void PutStringArray(string key, string[] value)
        {
            m_Values[key] = value;
        }

        /// <summary>
        /// Holds a parcelable.
        /// </summary>
        public void PutParcelable(string key, IParcelable value)
        {
            m_Values[key] = value;
        }

        /// <summary>
        /// Holds any object the system passes on (a discovered NFC tag).
        /// </summary>
        internal void Put(string key, object value)
        {
            m_Values[key] = value;
        }

        /// <summary>
        /// A copy of the bundle.
        /// </summary>
        internal Bundle Copy()
        {
            var copy = new Bundle();
            foreach (var pair in m_Values)
            {
                copy.m_Values[pair.Key] = pair.Value;
            }
            return copy;
        }
    }
}
