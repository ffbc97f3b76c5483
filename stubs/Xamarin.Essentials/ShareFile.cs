// Stand-in for Xamarin.Essentials: ShareFile, a file handed to another app.
namespace Xamarin.Essentials
{
    /// <summary>
    /// A file in the phone's storage to share.
    /// </summary>
    public class ShareFile
    {
        /// <summary>
        /// The file at the full path.
        /// </summary>
        public ShareFile(string fullPath)
        {
            FullPath = fullPath;
        }

        /// <summary>
        /// The file's full path.
        /// </summary>
        public string FullPath { get; }
    }
}
