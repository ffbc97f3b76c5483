// Stand-in for Prism.Forms: the parameters a page and its view model receive on navigation.
using System.Collections.Generic;

namespace Prism.Navigation
{
    /// <summary>
    /// Parameters of one navigation: the target segment's query values, the values the caller
    /// gave, and the navigation mode.
    /// </summary>
    public interface INavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        /// <summary>
        /// The first value under the key, or null.
        /// </summary>
        object this[string key] { get; }

        /// <summary>
        /// Adds a value under the key.
        /// </summary>
        void Add(string key, object value);

        /// <summary>
        /// The first value under the key as T, or default(T).
        /// </summary>
        T GetValue<T>(string key);

        /// <summary>
        /// Gets the first value under the key as T; false when the key is missing.
        /// </summary>
        bool TryGetValue<T>(string key, out T value);

        /// <summary>
        /// New when the page is reached by navigating forward to it (or left that way), Back when
        /// a page is popped.
        /// </summary>
        NavigationMode GetNavigationMode();
    }
}
