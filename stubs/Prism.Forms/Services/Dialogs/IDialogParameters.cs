// Stand-in for Prism.Forms: the parameters a dialog opens and closes with.
using System.Collections.Generic;

namespace Prism.Services.Dialogs
{
    /// <summary>
    /// Values by key given to a dialog or returned by it; one key may hold several values.
    /// </summary>
    public interface IDialogParameters : IEnumerable<KeyValuePair<string, object>>
    {
        /// <summary>
        /// The first value under the key, or null.
        /// </summary>
        object this[string key] { get; }

        /// <summary>
        /// Adds a value under the key; values already under it stay.
        /// </summary>
        void Add(string key, object value);

        /// <summary>
        /// The first value under the key as T, or default(T).
        /// </summary>
        T GetValue<T>(string key);

        /// <summary>
        /// Every value under the key as T, in the order added.
        /// </summary>
        IEnumerable<T> GetValues<T>(string key);
    }
}
