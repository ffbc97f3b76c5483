// Stand-in for Mono.Android: Android.Content.PM.ScreenOrientation, an activity's requested orientation.
namespace Android.Content.PM
{
    /// <summary>
    /// The orientation an activity asks the screen for.
    /// </summary>
    public enum ScreenOrientation
    {
        /// <summary>No preference: the screen follows the phone.</summary>
        Unspecified = -1,

        /// <summary>Landscape only.</summary>
        Landscape = 0,

        /// <summary>Portrait only.</summary>
        Portrait = 1,
    }
}
