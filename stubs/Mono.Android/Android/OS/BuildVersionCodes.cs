// Stand-in for Mono.Android: Android.OS.BuildVersionCodes, Android's API levels.
namespace Android.OS
{
    /// <summary>
    /// API levels of Android releases.
    /// </summary>
    public enum BuildVersionCodes
    {
        /// <summary>Android 12.</summary>
        S = 31,

        /// <summary>Android 13.</summary>
        Tiramisu = 33,
    }
}
