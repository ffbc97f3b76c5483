using Android.Graphics;

namespace MineTra.Droid.Extensions
{
    /// <summary>
    /// A keyed store of Typeface instances, shared through DependencyService so fonts can be reused
    /// by key.
    /// </summary>
    public interface ITypefaceCache
    {
        /// <summary>
        /// Store a <seealso cref="Typeface"/>for accessing from DependencyService.Get
        /// </summary>
        /// <param name="key">The access key.</param>
        /// <param name="typeface">The <seealso cref="Typeface"/> instance to store.</param>
        void StoreTypeface(string key, Typeface typeface);
        /// <summary>
        ///  Removes a <seealso cref="Typeface"/> from the cache.
        /// </summary>
        /// <param name="key">The access key</param>
        void RemoveTypeface(string key);
        /// <summary>
        /// Returns the <seealso cref="Typeface"/> for the provided key
        /// </summary>
        Typeface RetrieveTypeface(string key);
    }
}
