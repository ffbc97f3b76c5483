// Stand-in for PCLExt.FileStorage: the IFile that the folders hand out, a file at a path in the phone's storage.
using System.IO;
using System.Threading.Tasks;

namespace PCLExt.FileStorage.Files
{
    /// <summary>
    /// A file at a full path, read and written through System.IO.
    /// </summary>
    public class FileFromPath : IFile
    {
        private readonly string m_Path;

        /// <summary>
        /// The file at the full path.
        /// </summary>
        public FileFromPath(string path)
        {
            m_Path = path;
        }

        /// <summary>
        /// The file's name without its folder.
        /// </summary>
        public string Name => Path.GetFileName(m_Path);

        /// <summary>
        /// Deletes the file.
        /// </summary>
        public Task DeleteAsync()
        {
            File.Delete(m_Path);
            return Task.CompletedTask;
        }

        /// <summary>
        /// The whole file as UTF-8 text.
        /// </summary>
        public Task<string> ReadAllTextAsync()
        {
            return File.ReadAllTextAsync(m_Path);
        }

        /// <summary>
        /// Replaces the content with the text as UTF-8.
        /// </summary>
        public Task WriteAllTextAsync(string contents)
        {
            return File.WriteAllTextAsync(m_Path, contents);
        }
    }
}
