namespace MineTra.Utilities
{
    /// <summary>
    /// File extensions of the saved projects: the configuration and its metadata beside it.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Extension of a project's configuration file.
        /// </summary>
        public const string ProjectFileExtension = ".project";

        /// <summary>
        /// Extension of a project's metadata file (manufacture id, product id, name).
        /// </summary>
        public const string MetaFileExtension = ".meta";
    }
}
