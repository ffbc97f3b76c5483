using System;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace MineTra.Utilities
{
    /// <summary>
    /// This class was added to address the issue of
    /// having to await opening of a stream for reading
    /// a file's content.
    /// </summary>
    public static class AppPackageFileHelper
    {
        /// <summary>
        /// Reads a whole file bundled in the app package as text; awaiting the open lets callers
        /// get the content in a single call.
        /// </summary>
        public static async Task<string> ReadFileAsync(string name)
        {
            // The stream is disposed together with the reader that wraps it.
            var stream = await FileSystem.OpenAppPackageFileAsync(name);

            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
