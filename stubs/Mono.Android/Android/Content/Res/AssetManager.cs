// Stand-in for Mono.Android: Android.Content.Res.AssetManager over the assets copied beside the build output.
using System.IO;
using System.Linq;

namespace Android.Content.Res
{
    /// <summary>
    /// Lists and opens the app's assets, read from the Assets folder beside the app.
    /// </summary>
    public class AssetManager
    {
        private readonly string m_Root;

        internal AssetManager(string root)
        {
            m_Root = root;
        }

        /// <summary>
        /// The names (not paths) of the files and folders in the asset folder; empty when it has none.
        /// </summary>
        public string[] List(string path)
        {
            var folder = Path.Combine(m_Root, path);
            if (!Directory.Exists(folder))
            {
                return new string[0];
            }
            return Directory.EnumerateFileSystemEntries(folder).Select(Path.GetFileName).OrderBy(name => name).ToArray();
        }

        /// <summary>
        /// Opens an asset for reading; throws FileNotFoundException when there is none.
        /// </summary>
        public Stream Open(string fileName)
        {
            return File.OpenRead(Path.Combine(m_Root, fileName));
        }
    }
}
