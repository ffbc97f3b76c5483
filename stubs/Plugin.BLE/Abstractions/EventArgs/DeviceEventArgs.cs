// Stand-in for Plugin.BLE: DeviceEventArgs, the device an adapter event is about.
using Plugin.BLE.Abstractions.Contracts;

namespace Plugin.BLE.Abstractions.EventArgs
{
    /// <summary>
    /// The device an adapter event is about.
    /// </summary>
    public class DeviceEventArgs : System.EventArgs
    {
        /// <summary>
        /// The device.
        /// </summary>
        public IDevice Device { get; set; }
    }
}
