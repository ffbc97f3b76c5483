// Stand-in for Xamarin.Essentials: DisplayRotation, how far the screen is turned from its natural (portrait) position.
namespace Xamarin.Essentials
{
    /// <summary>
    /// The screen's turn from its natural position.
    /// </summary>
    public enum DisplayRotation
    {
        /// <summary>
        /// Not known.
        /// </summary>
        Unknown,

        /// <summary>
        /// Upright (portrait).
        /// </summary>
        Rotation0,

        /// <summary>
        /// A quarter turn (landscape).
        /// </summary>
        Rotation90,

        /// <summary>
        /// Upside down.
        /// </summary>
        Rotation180,

        /// <summary>
        /// Three quarter turns (landscape the other way).
        /// </summary>
        Rotation270
    }
}
