// Stand-in for PCLExt.FileStorage: CreationCollisionOption, what IFolder.CreateFileAsync does with an existing file.
namespace PCLExt.FileStorage
{
    /// <summary>
    /// How creating a file treats a file that already has the name.
    /// </summary>
    public enum CreationCollisionOption
    {
        /// <summary>
        /// The existing file is emptied and taken as the new one.
        /// </summary>
        ReplaceExisting
    }
}
