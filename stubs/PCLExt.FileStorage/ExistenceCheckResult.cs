// Stand-in for PCLExt.FileStorage: ExistenceCheckResult, what IFolder.CheckExistsAsync found under a name.
namespace PCLExt.FileStorage
{
    /// <summary>
    /// What a name in a folder refers to.
    /// </summary>
    public enum ExistenceCheckResult
    {
        /// <summary>
        /// Nothing has that name.
        /// </summary>
        NotFound,

        /// <summary>
        /// A file has that name.
        /// </summary>
        FileExists,

        /// <summary>
        /// A folder has that name.
        /// </summary>
        FolderExists
    }
}
