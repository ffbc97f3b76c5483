// Stand-in for Mono.Android: Android.Content.PM.Permission, the result of a permission check.
namespace Android.Content.PM
{
    /// <summary>
    /// Whether a permission is held.
    /// </summary>
    public enum Permission
    {
        /// <summary>Not held.</summary>
        Denied = -1,

        /// <summary>Held.</summary>
        Granted = 0,
    }
}
