// Stand-in for PCLExt.FileStorage: LocalRootFolder, the app's own storage folder (Android's files folder of the app).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using PCLExt.FileStorage.Files;

namespace PCLExt.FileStorage.Folders
{
    /// <summary>
    /// The app's storage folder, Application.Context.FilesDir, in the phone's data folder.
    /// </summary>
    public class LocalRootFolder : IFolder
    {
        private readonly string m_Path;

        /// <summary>
        /// The app's files folder (the system creates it when missing).
        /// </summary>
        public LocalRootFolder()
        {
            m_Path = Android.App.Application.Context.FilesDir.AbsolutePath;
        }

        /// <summary>
        /// The files directly in the folder whose names match the pattern.
        /// </summary>
        public Task<IList<IFile>> GetFilesAsync(string searchPattern)
        {
            IList<IFile> files = Directory.GetFiles(m_Path, searchPattern)
                .Select(path => (IFile)new FileFromPath(path))
                .ToList();
            return Task.FromResult(files);
        }

        /// <summary>
        /// Looks the name up in the folder.
        /// </summary>
        public Task<ExistenceCheckResult> CheckExistsAsync(string name)
        {
            string path = Path.Combine(m_Path, name);
            if (File.Exists(path))
            {
                return Task.FromResult(ExistenceCheckResult.FileExists);
            }

            return Task.FromResult(Directory.Exists(path) ? ExistenceCheckResult.FolderExists : ExistenceCheckResult.NotFound);
        }

        /// <summary>
        /// The existing file of that name.
        /// </summary>
        public Task<IFile> GetFileAsync(string name)
        {
            string path = Path.Combine(m_Path, name);
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("No file " + name + " in " + m_Path, path);
            }

            return Task.FromResult<IFile>(new FileFromPath(path));
        }

        /// <summary>
        /// Creates the file empty; ReplaceExisting empties a file that is there already.
        /// </summary>
        public Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option)
        {
            string path = Path.Combine(m_Path, desiredName);
            using (new FileStream(path, FileMode.Create, FileAccess.Write))
            {
            }

            return Task.FromResult<IFile>(new FileFromPath(path));
        }
    }
}
