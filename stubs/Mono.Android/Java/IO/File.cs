// Stand-in for Mono.Android: Java.IO.File, a path in the phone's storage.
namespace Java.IO
{
    /// <summary>
    /// A file or folder path.
    /// </summary>
    public class File
    {
        private readonly string m_Path;

        /// <summary>
        /// The file at the path.
        /// </summary>
        public File(string path)
        {
            m_Path = path;
        }

        /// <summary>
        /// The file of that name in the folder.
        /// </summary>
        public File(File dir, string name)
        {
            m_Path = System.IO.Path.Combine(dir.Path, name);
        }

        /// <summary>
        /// The path as given.
        /// </summary>
        public string Path => m_Path;

        /// <summary>
        /// The full path.
        /// </summary>
        public string AbsolutePath => System.IO.Path.GetFullPath(m_Path);

        /// <summary>
        /// The last part of the path.
        /// </summary>
        public string Name => System.IO.Path.GetFileName(m_Path);

        /// <summary>
        /// Whether a file or folder is there.
        /// </summary>
        public bool Exists()
        {
            return System.IO.File.Exists(m_Path) || System.IO.Directory.Exists(m_Path);
        }

        /// <summary>
        /// Creates the folder and its parents; false when it was already there.
        /// </summary>
        public bool Mkdirs()
        {
            if (System.IO.Directory.Exists(m_Path))
            {
                return false;
            }
            System.IO.Directory.CreateDirectory(m_Path);
            return true;
        }

        /// <summary>
        /// The path.
        /// </summary>
        public override string ToString()
        {
            return m_Path;
        }
    }
}
