// Stand-in for Plugin.BLE: Adapter, scanning for and connecting to the simulated devices on the air (BleRadio).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using Plugin.BLE.Abstractions.Exceptions;
using Plugin.BLE.Abstractions.Extensions;

namespace Plugin.BLE.Android
{
    /// <summary>
    /// Hears the devices that BleRadio has switched on and connects to them. A device is the same
    /// object each time it is found, so its connection state and events stay with it.
    /// </summary>
    public class Adapter : IAdapter
    {
        /// <summary>
        /// The time between a device's advertisements, and the time a connection takes.
        /// </summary>
        private const int AirTime = 100;

        private readonly object m_Lock = new object();
        private readonly IBluetoothLE m_Ble;
        private readonly Dictionary<Guid, Device> m_Devices = new Dictionary<Guid, Device>();
        private TaskCompletionSource m_Scan;
        private Guid[] m_ScanFilter;
        private HashSet<Guid> m_ScanFound;
        private CancellationTokenRegistration m_ScanCancel;

        internal Adapter(IBluetoothLE ble)
        {
            m_Ble = ble;
            BleRadio.Switched += OnSwitched;
        }

        /// <inheritdoc/>
        public event EventHandler<DeviceEventArgs> DeviceDiscovered;

        /// <inheritdoc/>
        public event EventHandler<DeviceEventArgs> DeviceConnected;

        /// <inheritdoc/>
        public event EventHandler<DeviceEventArgs> DeviceDisconnected;

        /// <inheritdoc/>
        public event EventHandler<DeviceEventArgs> DeviceConnectionLost;

        /// <inheritdoc/>
        public Task StartScanningForDevicesAsync(Guid[] serviceUuids, CancellationToken cancellationToken = default)
        {
            TaskCompletionSource scan;
            lock (m_Lock)
            {
                if (m_Scan != null)
                {
                    // A second call while a scan runs gets that scan's own task here, so it
                    // completes only when that scan ends. Plugin.BLE's AdapterBase instead returns
                    // at once and starts nothing.
                    return m_Scan.Task;
                }
                if (!m_Ble.IsOn)
                {
                    return Task.CompletedTask;
                }
                m_Scan = scan = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
                m_ScanFilter = serviceUuids ?? new Guid[0];
                m_ScanFound = new HashSet<Guid>();
            }
            var cancel = cancellationToken.Register(EndScan);
            lock (m_Lock)
            {
                m_ScanCancel = cancel;
            }
            foreach (var peripheral in BleRadio.Peripherals)
            {
                Hear(peripheral, scan);
            }
            // This task completes only through EndScan, which runs on a stop, a cancellation or
            // Bluetooth going off. Unlike Plugin.BLE, whose scan also ends after its ScanTimeout
            // (10 seconds by default), this stub has no timeout, so an uncancelled scan runs until
            // stopped.
            return scan.Task;
        }

        /// <inheritdoc/>
        public Task StopScanningForDevicesAsync()
        {
            EndScan();
            return Task.CompletedTask;
        }

        /// <inheritdoc/>
        public async Task ConnectToDeviceAsync(IDevice device, ConnectParameters connectParameters = default, CancellationToken cancellationToken = default)
        {
            var target = (Device)device;
            lock (m_Lock)
            {
                if (target.State == DeviceState.Connected)
                {
                    return;
                }
                if (!m_Ble.IsOn)
                {
                    throw new DeviceConnectionException(target.Id, target.Name, "Bluetooth is off.");
                }
                target.State = DeviceState.Connecting;
            }
            try
            {
                do
                {
                    await Task.Delay(AirTime, cancellationToken).ConfigureAwait(false);
                }
                while (connectParameters.AutoConnect && m_Ble.IsOn && !BleRadio.IsOn(target.Peripheral));
            }
            catch (OperationCanceledException)
            {
                target.Disconnect();
                throw;
            }
            lock (m_Lock)
            {
                if (!m_Ble.IsOn || !BleRadio.IsOn(target.Peripheral))
                {
                    target.Disconnect();
                    throw new DeviceConnectionException(target.Id, target.Name, "The device did not answer.");
                }
                target.State = DeviceState.Connected;
            }
            DeviceConnected?.Invoke(this, new DeviceEventArgs { Device = target });
        }

        /// <inheritdoc/>
        public Task DisconnectDeviceAsync(IDevice device)
        {
            if (Drop((Device)device))
            {
                DeviceDisconnected?.Invoke(this, new DeviceEventArgs { Device = device });
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Bluetooth was switched off: the scan ends and every connection is lost.
        /// </summary>
        internal void OnRadioOff()
        {
            EndScan();
            List<Device> devices;
            lock (m_Lock)
            {
                devices = m_Devices.Values.ToList();
            }
            foreach (var device in devices)
            {
                Lose(device);
            }
        }

        /// <summary>
        /// Disconnects <paramref name="device"/>; false when it was not connected.
        /// </summary>
        internal bool Drop(Device device)
        {
            lock (m_Lock)
            {
                if (device.State != DeviceState.Connected)
                {
                    return false;
                }
                device.Disconnect();
                return true;
            }
        }

        private void Lose(Device device)
        {
            if (Drop(device))
            {
                DeviceConnectionLost?.Invoke(this, new DeviceEventArgs { Device = device });
            }
        }

        private void OnSwitched(IBlePeripheral peripheral, bool on)
        {
            TaskCompletionSource scan;
            Device device;
            lock (m_Lock)
            {
                scan = m_Scan;
                m_Devices.TryGetValue(peripheral.Id, out device);
            }
            if (on && scan != null)
            {
                Hear(peripheral, scan);
            }
            if (!on && device != null)
            {
                Lose(device);
            }
        }

        /// <summary>
        /// After one advertising interval, reports the device if the scan is still running, has not
        /// found it yet, and it is on and advertises one of the scan's services.
        /// </summary>
        private async void Hear(IBlePeripheral peripheral, TaskCompletionSource scan)
        {
            await Task.Delay(AirTime).ConfigureAwait(false);
            Device device;
            lock (m_Lock)
            {
                if (m_Scan != scan || !BleRadio.IsOn(peripheral) || m_ScanFound.Contains(peripheral.Id))
                {
                    return;
                }
                if (m_ScanFilter.Length > 0 && !peripheral.Advertisement.AdvertisedServiceIds().Intersect(m_ScanFilter).Any())
                {
                    return;
                }
                m_ScanFound.Add(peripheral.Id);
                if (!m_Devices.TryGetValue(peripheral.Id, out device))
                {
                    device = new Device(this, peripheral);
                    m_Devices.Add(peripheral.Id, device);
                }
                device.Heard();
            }
            DeviceDiscovered?.Invoke(this, new DeviceEventArgs { Device = device });
        }

        private void EndScan()
        {
            TaskCompletionSource scan;
            CancellationTokenRegistration cancel;
            lock (m_Lock)
            {
                scan = m_Scan;
                cancel = m_ScanCancel;
                m_Scan = null;
                m_ScanCancel = default;
            }
            cancel.Dispose();
            scan?.TrySetResult();
        }
    }
}
