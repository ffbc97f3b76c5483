// Stand-in for Plugin.BLE: DeviceConnectionException, a failed connection attempt.
using System;

namespace Plugin.BLE.Abstractions.Exceptions
{
    /// <summary>
    /// Thrown when a device cannot be connected.
    /// </summary>
    public class DeviceConnectionException : Exception
    {
        /// <summary>
        /// A failed connection to the device <paramref name="deviceId"/>.
        /// </summary>
        public DeviceConnectionException(Guid deviceId, string deviceName, string message)
            : base(message)
        {
            DeviceId = deviceId;
            DeviceName = deviceName;
        }

        /// <summary>
        /// The device's identity.
        /// </summary>
        public Guid DeviceId { get; }

        /// <summary>
        /// The device's name.
        /// </summary>
        public string DeviceName { get; }
    }
}
