// Stand-in for Xamarin.Forms.Platform.Android: the app's store for Xamarin.Forms (image cache), in its files folder.
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Files and folders under the app's files folder.
    /// </summary>
    internal class AndroidIsolatedStorageFile : IIsolatedStorageFile
    {
        private readonly string m_Root;

        public AndroidIsolatedStorageFile(string root)
        {
            m_Root = root;
        }

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Full(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path)
        {
            return Task.FromResult(Directory.Exists(Full(path)));
        }

        public Task<bool> GetFileExistsAsync(string path)
        {
            return Task.FromResult(File.Exists(Full(path)));
        }

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path)
        {
            return Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
        {
            return Task.FromResult<Stream>(new FileStream(Full(path), mode, access));
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }

        private string Full(string path)
        {
            // Paths are joined to the folder given at construction. Xamarin.Forms on Android goes
            // through .NET's IsolatedStorageFile store for the application instead.
            return Path.Combine(m_Root, path);
        }
    }
}
