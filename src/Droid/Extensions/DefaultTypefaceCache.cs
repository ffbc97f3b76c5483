using System.Collections.Generic;
using Android.Graphics;

namespace MineTra.Droid.Extensions
{
    /// <summary>
    /// The built-in ITypefaceCache: typefaces kept in memory by key.
    /// </summary>
    public class DefaultTypefaceCache : ITypefaceCache
    {
        private readonly Dictionary<string, Typeface> m_Cache = new Dictionary<string, Typeface>();

        /// <summary>
        /// Keeps typeface under key, replacing what was there.
        /// </summary>
        public void StoreTypeface(string key, Typeface typeface)
        {
            m_Cache[key] = typeface;
        }

        /// <summary>
        /// Forgets the typeface under key.
        /// </summary>
        public void RemoveTypeface(string key)
        {
            m_Cache.Remove(key);
        }

        /// <summary>
        /// The typeface under key, or null when none is stored.
        /// </summary>
        public Typeface RetrieveTypeface(string key)
        {
            m_Cache.TryGetValue(key, out Typeface typeface);
            return typeface;
        }

        /// <summary>
        /// Forgets every typeface.
        /// </summary>
        public void PurgeCache()
        {
            m_Cache.Clear();
        }
    }
}
