// Stand-in for PCLExt.FileStorage: IFile, a file the app reads, writes and deletes as text.
using System.Threading.Tasks;

namespace PCLExt.FileStorage
{
    /// <summary>
    /// A file in the phone's storage.
    /// </summary>
    public interface IFile
    {
        /// <summary>
        /// The file's name with its extension, without its folder.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Deletes the file.
        /// </summary>
        Task DeleteAsync();

        /// <summary>
        /// The whole file as UTF-8 text.
        /// </summary>
        Task<string> ReadAllTextAsync();

        /// <summary>
        /// Replaces the file's content with the text as UTF-8.
        /// </summary>
        Task WriteAllTextAsync(string contents);
    }
}
