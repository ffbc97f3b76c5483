/*
 * Permission row for Bluetooth that fills in the base item's denied and disabled messages by
 * platform: iOS gets a settings path in its denied text, other platforms get a plain request, and
 * both share the disabled text.
 */
using Xamarin.Essentials;

namespace MineTra.ViewModels
{
	public class BluetoothPermissionViewModel : PermissionItemViewModel
    {

        public BluetoothPermissionViewModel(string text, bool state) : base(text, state)
        {
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                DeniedMessage = "To enable bluetooth go to 'Settings -> Integrity -> Bluetooth'.";
                DisabledMessage = "Please enable blutooth.";
            }
            else
            {
                DeniedMessage = "Please enable application bluetooth permission.";
                DisabledMessage = "Please enable blutooth.";
            }
        }
    }
}
