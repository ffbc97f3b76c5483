// Stand-in for Xamarin.Essentials: FileSystem, the app's cache folder and the files packaged with the app.
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The app's folders in the phone's storage and its packaged files (Android assets).
    /// </summary>
    public static class FileSystem
    {
        /// <summary>
        /// The app's cache folder (Context.CacheDir), for files the app may lose.
        /// </summary>
        public static string CacheDirectory => Platform.AppContext.CacheDir.AbsolutePath;

        /// <summary>
        /// Opens a file packaged with the app, by its path in the assets.
        /// </summary>
        public static Task<Stream> OpenAppPackageFileAsync(string filename)
        {
            return Task.FromResult(Platform.AppContext.Assets.Open(filename.Replace('\\', '/')));
        }
    }
}
