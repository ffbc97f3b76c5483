// Stand-in for PCLExt.FileStorage: IFolder, a folder whose files the app lists, checks, opens and creates.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PCLExt.FileStorage
{
    /// <summary>
    /// A folder in the phone's storage.
    /// </summary>
    public interface IFolder
    {
        /// <summary>
        /// The files directly in this folder whose names match the pattern ("*" for all).
        /// </summary>
        Task<IList<IFile>> GetFilesAsync(string searchPattern);

        /// <summary>
        /// Whether the name in this folder is a file, a folder or nothing.
        /// </summary>
        Task<ExistenceCheckResult> CheckExistsAsync(string name);

        /// <summary>
        /// The existing file of that name; throws FileNotFoundException when there is none.
        /// </summary>
        Task<IFile> GetFileAsync(string name);

        /// <summary>
        /// Creates the file of that name in this folder, handling an existing one as the option says.
        /// </summary>
        Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option);
    }
}
