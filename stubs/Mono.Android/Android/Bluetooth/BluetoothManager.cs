// Stand-in for Mono.Android: Android.Bluetooth.BluetoothManager, the Bluetooth system service.
namespace Android.Bluetooth
{
    /// <summary>
    /// The Bluetooth system service (Context.BluetoothService).
    /// </summary>
    public class BluetoothManager
    {
        internal BluetoothManager()
        {
        }

        /// <summary>
        /// The phone's Bluetooth radio.
        /// </summary>
        public BluetoothAdapter Adapter { get; } = new BluetoothAdapter();
    }
}
