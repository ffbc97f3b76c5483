using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Java.Util;

namespace MineTra.Utils
{
    /// <summary>
    /// Assets
    /// </summary>
    public static class Assets
    {
        /// <summary>
        /// Get all files with the extension
        /// </summary>
        public static Task<string[]> GetFilesAsync(string path, string extension)
        {
            // Run task
            return Task.Run(() =>
            {
                // Try get files
                try
                {
                    // Return all files on given path
                    return Application.Context.Assets.List(path).Where(file => Path.GetExtension(file) == "." + extension).ToArray();
                }
                catch (Exception)
                {
                    // A missing path or error gives null, not an empty array, so callers must
                    // check for null.
                    return null;
                }
            });
        }

        /// <summary>
        /// Read asset file as text
        /// </summary>
        public static Task<string> ReadFile(string filename)
        {
            // Run task
            return Task.Run(() =>
            {
                // Try read asset file
                try
                {
                    // Open stream
                    Stream input = Application.Context.Assets.Open(filename);

                    // Create reader
                    using (StreamReader reader = new StreamReader(input))
                    {
                        // Read
                        return reader.ReadToEnd();
                    }
                }
                catch (Exception)
                {
                }

                // Return no data
                return null;
            });
        }

    }
}
