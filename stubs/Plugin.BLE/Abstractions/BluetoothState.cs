// Stand-in for Plugin.BLE: BluetoothState, the state of the phone's Bluetooth.
namespace Plugin.BLE.Abstractions
{
    /// <summary>
    /// The state of the phone's Bluetooth radio.
    /// </summary>
    public enum BluetoothState
    {
        /// <summary>
        /// The phone has no Bluetooth.
        /// </summary>
        Unavailable,

        /// <summary>
        /// Bluetooth is switched on.
        /// </summary>
        On,

        /// <summary>
        /// Bluetooth is switched off.
        /// </summary>
        Off
    }
}
