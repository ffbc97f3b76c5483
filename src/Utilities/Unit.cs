namespace MineTra.Utilities
{
    /// <summary>
    /// This class encapsulates a named unit, we're using it for currency and length units
    /// </summary>
    public class Unit
    {
        public string DisplayName { get; set; }

        /// <summary>
        /// Stores the given name as the display name; no validation is done.
        /// </summary>
        public Unit(string name)
        {
            DisplayName = name;
        }
    }
}
