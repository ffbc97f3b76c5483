/*
 * Permission row for location that sets a timeout message and picks denied and disabled messages
 * with platform-specific settings paths for iOS and for other platforms.
 */
using Xamarin.Essentials;

namespace MineTra.ViewModels
{
    public class LocationPermissionViewModel : PermissionItemViewModel
    {
        public LocationPermissionViewModel(string text, bool state) : base(text, state)
        {
            // Unlike the Bluetooth item, this one sets a timeout text; the base class leaves it
            // empty.
            TimeoutMessage = "Location permission timeout, please try again";

            if( DeviceInfo.Platform == DevicePlatform.iOS)
            {
                DeniedMessage = "Location denied, to enable navigate to 'Settings > Privacy > Location'.";
                DisabledMessage = "Location disabled, to enable navigate to 'Settings > Privacy > Location'.";
            }
            else
            {
                DeniedMessage = "Location denied, to enable navigate to 'Settings > Location -> App permission'.";
                DisabledMessage = "Location disabled, to enable navigate to 'Settings > Location'.";
            }
        }
    }
}
