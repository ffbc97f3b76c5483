// Stand-in for Xamarin.Essentials: PermissionStatus, the answer of a permission check or request.
namespace Xamarin.Essentials
{
    /// <summary>
    /// Where a permission stands.
    /// </summary>
    public enum PermissionStatus
    {
        /// <summary>
        /// Not known.
        /// </summary>
        Unknown,

        /// <summary>
        /// The person has not granted it.
        /// </summary>
        Denied,

        /// <summary>
        /// The feature behind it is switched off.
        /// </summary>
        Disabled,

        /// <summary>
        /// The person has granted it.
        /// </summary>
        Granted
    }
}
