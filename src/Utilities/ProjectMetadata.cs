namespace MineTra.Utilities
{
    /// <summary>
    /// This class encapsulates meta information about a
    /// project
    /// </summary>
    public class ProjectMetadata
    {
        public string ManufactureId { get; set; }
        public string ProductId { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Holds a project's identity as three plain strings; none of them is validated, so null
        /// and empty are accepted.
        /// </summary>
        public ProjectMetadata(string manufactureId, string productId, string name)
        {
            ManufactureId = manufactureId;
            ProductId = productId;
            Name = name;
        }
    }
}
