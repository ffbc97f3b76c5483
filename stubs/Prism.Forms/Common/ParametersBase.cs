// Stand-in for Prism.Forms: the key/value list behind navigation and dialog parameters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Prism.Common
{
    /// <summary>
    /// Values by key, in the order they were added; one key may hold several values.
    /// </summary>
    public abstract class ParametersBase : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly List<KeyValuePair<string, object>> m_Entries = new List<KeyValuePair<string, object>>();

        /// <summary>
        /// Creates an empty list.
        /// </summary>
        protected ParametersBase()
        {
        }

        /// <summary>
        /// Creates the list from a query such as "Action=Write&amp;DoneURI=back" (a leading '?' is
        /// skipped); keys and values are unescaped, values stay strings.
        /// </summary>
        protected ParametersBase(string query)
        {
            if (string.IsNullOrEmpty(query))
            {
                return;
            }
            foreach (var pair in query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                var index = pair.IndexOf('=');
                var key = index < 0 ? pair : pair.Substring(0, index);
                var value = index < 0 ? string.Empty : pair.Substring(index + 1);
                Add(Uri.UnescapeDataString(key), Uri.UnescapeDataString(value));
            }
        }

        /// <summary>
        /// The first value under the key, or null when there is none.
        /// </summary>
        public object this[string key]
        {
            get
            {
                foreach (var entry in m_Entries)
                {
                    if (entry.Key == key)
                    {
                        return entry.Value;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Adds a value under the key; values already under it stay.
        /// </summary>
        public void Add(string key, object value)
        {
            m_Entries.Add(new KeyValuePair<string, object>(key, value));
        }

        /// <summary>
        /// The first value under the key as T (converted when it is a string or another
        /// convertible value), or default(T) when the key is missing.
        /// </summary>
        public T GetValue<T>(string key)
        {
            TryGetValue(key, out T value);
            return value;
        }

        /// <summary>
        /// Every value under the key as T, in the order added.
        /// </summary>
        public IEnumerable<T> GetValues<T>(string key)
        {
            return m_Entries.Where(entry => entry.Key == key).Select(entry => Convert<T>(entry.Value)).ToList();
        }

        /// <summary>
        /// Gets the first value under the key as T; false (and default(T)) when the key is missing.
        /// </summary>
        public bool TryGetValue<T>(string key, out T value)
        {
            foreach (var entry in m_Entries)
            {
                if (entry.Key == key)
                {
                    value = Convert<T>(entry.Value);
                    return true;
                }
            }
            value = default(T);
            return false;
        }

        /// <summary>
        /// The entries in the order added.
        /// </summary>
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return m_Entries.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private static T Convert<T>(object value)
        {
            if (value == null)
            {
                return default(T);
            }
            if (value is T typed)
            {
                return typed;
            }
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (type.IsEnum)
            {
                return (T)Enum.Parse(type, value.ToString(), true);
            }
            return (T)System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
