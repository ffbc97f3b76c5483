// Stand-in for Mono.Android: Android.Locations.LocationManager, the location system service.
using Android.App;

namespace Android.Locations
{
    /// <summary>
    /// The location system service (Context.LocationService).
    /// </summary>
    public class LocationManager
    {
        internal LocationManager()
        {
        }

        /// <summary>
        /// Whether the phone's location switch is on.
        /// </summary>
        public bool IsLocationEnabled => PhoneSystem.LocationEnabled;
    }
}
