// Stand-in for Mono.Android: Android.Content.ContentResolver, opening the content behind a file address.
using System.IO;

namespace Android.Content
{
    /// <summary>
    /// Opens the content that an address names (file addresses: the file on the phone's storage).
    /// </summary>
    public class ContentResolver
    {
        /// <summary>
        /// A stream over the content behind the address.
        /// </summary>
        public Stream OpenInputStream(Android.Net.Uri uri)
        {
            return File.OpenRead(uri.Path);
        }
    }
}
