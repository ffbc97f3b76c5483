// Stand-in for Plugin.BLE: IAdapter, scanning for and connecting to Bluetooth LE devices.
using System;
using System.Threading;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions.EventArgs;

namespace Plugin.BLE.Abstractions.Contracts
{
    /// <summary>
    /// Scans for devices and connects to them. Events come on the radio's threads.
    /// </summary>
    public interface IAdapter
    {
        /// <summary>
        /// Raised once per scan for each device found.
        /// </summary>
        event EventHandler<DeviceEventArgs> DeviceDiscovered;

        /// <summary>
        /// Raised when a device is connected.
        /// </summary>
        event EventHandler<DeviceEventArgs> DeviceConnected;

        /// <summary>
        /// Raised when a device is disconnected on request.
        /// </summary>
        event EventHandler<DeviceEventArgs> DeviceDisconnected;

        /// <summary>
        /// Raised when a connection is lost (the device or the phone's Bluetooth was switched off).
        /// </summary>
        event EventHandler<DeviceEventArgs> DeviceConnectionLost;

        /// <summary>
        /// Scans for devices advertising one of <paramref name="serviceUuids"/> (all devices when
        /// null or empty); completes when the scan is stopped, cancelled or Bluetooth goes off.
        /// </summary>
        Task StartScanningForDevicesAsync(Guid[] serviceUuids, CancellationToken cancellationToken = default);

        /// <summary>
        /// Stops the running scan.
        /// </summary>
        Task StopScanningForDevicesAsync();

        /// <summary>
        /// Connects to <paramref name="device"/>; throws DeviceConnectionException when it cannot.
        /// </summary>
        Task ConnectToDeviceAsync(IDevice device, ConnectParameters connectParameters = default, CancellationToken cancellationToken = default);

        /// <summary>
        /// Disconnects from <paramref name="device"/>.
        /// </summary>
        Task DisconnectDeviceAsync(IDevice device);
    }
}
