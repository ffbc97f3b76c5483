// Stand-in for Mono.Android: Android.Bluetooth.BluetoothAdapter, the phone's Bluetooth radio.
using Android.App;
using Android.Content;

namespace Android.Bluetooth
{
    /// <summary>
    /// The phone's Bluetooth radio; it is on when the phone's Bluetooth switch is.
    /// </summary>
    public class BluetoothAdapter
    {
        internal BluetoothAdapter()
        {
        }

        /// <summary>
        /// The phone's radio, or null when it has no Bluetooth.
        /// </summary>
        public static BluetoothAdapter DefaultAdapter => ((BluetoothManager)Application.Context.GetSystemService(Context.BluetoothService))?.Adapter;

        /// <summary>
        /// Whether Bluetooth is switched on.
        /// </summary>
        public bool IsEnabled => PhoneSystem.BluetoothEnabled;
    }
}
