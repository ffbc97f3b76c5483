using System.Linq;
using Plugin.BLE.Abstractions.Contracts;

namespace MineTra.Extensions
{
    /// <summary>
    /// Extensions of the Bluetooth LE devices found by scanning.
    /// </summary>
    public static class DeviceExtensions
    {
        /// <summary>
        /// The device's address as "AA:BB:CC:DD:EE:FF": on Android, Plugin.BLE keeps it in the
        /// last six bytes of the device id.
        /// </summary>
        public static string GetAddress(this IDevice device)
        {
            string hex = device.Id.ToString("N").Substring(20).ToUpperInvariant();
            return string.Join(":", Enumerable.Range(0, 6).Select(i => hex.Substring(i * 2, 2)));
        }
    }
}
