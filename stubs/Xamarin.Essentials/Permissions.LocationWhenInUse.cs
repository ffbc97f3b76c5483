// Stand-in for Xamarin.Essentials: Permissions.LocationWhenInUse, the location permission while the app is in use.
namespace Xamarin.Essentials
{
    public static partial class Permissions
    {
        /// <summary>
        /// Location while the app is in use: Android's coarse and fine location permissions.
        /// </summary>
        public class LocationWhenInUse : BasePlatformPermission
        {
            /// <summary>
            /// ACCESS_COARSE_LOCATION and ACCESS_FINE_LOCATION, both asked at runtime.
            /// </summary>
            public override (string androidPermission, bool isRuntime)[] RequiredPermissions => new[]
            {
                (global::Android.Manifest.Permission.AccessCoarseLocation, true),
                (global::Android.Manifest.Permission.AccessFineLocation, true)
            };
        }
    }
}
