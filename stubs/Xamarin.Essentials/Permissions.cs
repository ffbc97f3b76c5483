// Stand-in for Xamarin.Essentials: Permissions, checking and requesting Android runtime permissions.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Checks and requests the permissions a permission class names.
    /// </summary>
    public static partial class Permissions
    {
        /// <summary>
        /// Whether the app holds the permission, without asking.
        /// </summary>
        public static Task<PermissionStatus> CheckStatusAsync<TPermission>()
            where TPermission : BasePlatformPermission, new()
        {
            return new TPermission().CheckStatusAsync();
        }

        /// <summary>
        /// Asks the person for the permission when the app does not hold it yet.
        /// </summary>
        public static Task<PermissionStatus> RequestAsync<TPermission>()
            where TPermission : BasePlatformPermission, new()
        {
            return new TPermission().RequestAsync();
        }
    }
}
