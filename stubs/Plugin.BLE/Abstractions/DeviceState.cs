// Stand-in for Plugin.BLE: DeviceState, the connection state of a remote device.
namespace Plugin.BLE.Abstractions
{
    /// <summary>
    /// The connection state of a remote device.
    /// </summary>
    public enum DeviceState
    {
        /// <summary>
        /// Not connected.
        /// </summary>
        Disconnected,

        /// <summary>
        /// A connection is being made.
        /// </summary>
        Connecting,

        /// <summary>
        /// Connected.
        /// </summary>
        Connected
    }
}
