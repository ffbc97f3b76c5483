// Stand-in for Xamarin.Essentials: Permissions.BasePlatformPermission, a permission made of Android permissions.
using System.Linq;
using System.Threading.Tasks;
using Android.Content.PM;

namespace Xamarin.Essentials
{
    public static partial class Permissions
    {
        /// <summary>
        /// A permission made of Android permissions; the runtime ones are asked of the person, the
        /// others come with the app's installation.
        /// </summary>
        public abstract class BasePlatformPermission
        {
            /// <summary>
            /// The Android permissions and whether each is asked at runtime.
            /// </summary>
            public abstract (string androidPermission, bool isRuntime)[] RequiredPermissions { get; }

            /// <summary>
            /// Granted when the app holds every runtime permission, else Denied.
            /// </summary>
            public Task<PermissionStatus> CheckStatusAsync()
            {
                return Task.FromResult(MissingPermissions().Length == 0 ? PermissionStatus.Granted : PermissionStatus.Denied);
            }

            /// <summary>
            /// Asks the system for the runtime permissions the app does not hold; Granted when the
            /// person grants them all, else Denied.
            /// </summary>
            public async Task<PermissionStatus> RequestAsync()
            {
                string[] missing = MissingPermissions();
                if (missing.Length == 0)
                {
                    return PermissionStatus.Granted;
                }

                Permission[] results = await Platform.RequestPermissionsAsync(missing);
                return results.All(result => result == Permission.Granted) ? PermissionStatus.Granted : PermissionStatus.Denied;
            }

            private string[] MissingPermissions()
            {
                return RequiredPermissions
                    .Where(required => required.isRuntime && Platform.AppContext.CheckSelfPermission(required.androidPermission) != Permission.Granted)
                    .Select(required => required.androidPermission)
                    .ToArray();
            }
        }
    }
}
