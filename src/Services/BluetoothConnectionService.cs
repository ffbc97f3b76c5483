/*
 * Android Bluetooth LE implementation of the connection base. It takes the platform adapter only
 * once both the Bluetooth and location permissions are granted. It scans for devices advertising
 * the configured GATT service and hands each discovery to the base list on the UI thread. The
 * adapter sits in a static field, so all instances share it. StartScanAsync and StopScanAsync pair
 * through the m_IsScanning flag.
 */
using System;
using System.Threading.Tasks;
using Plugin.BLE;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using MineTra.Data;
using MineTra.Utilities;
using Xamarin.Essentials;

namespace MineTra.Services
{
    public class BluetoothConnectionService : BluetoothConnectionServiceBase
    {
        private static IBluetoothLE m_BluetoothLe;
        bool m_IsScanning = false;
        private INewPermissionsService m_PermissionsService;

        public BluetoothConnectionService(IAppInfoService appInfoService, INewPermissionsService permissionsService)
        {
            // Requires AppInfoService.LoadAsync to have supplied a GUID string; a null or
            // malformed value makes the Guid constructor throw. GattServiceId is static, so every
            // instance shares the value set here.
            GattServiceId = new Guid(appInfoService.BleGattServiceId);
            m_PermissionsService = permissionsService;
        }

        public override async Task<bool> CheckBluetoothAdapter()
        {
            var bleStatus = await m_PermissionsService.CheckBlePermissionStatusAsync();
            var locationStatus = await m_PermissionsService.CheckLocationPermissionStatusAsync();
            if (bleStatus == PermissionStatus.Granted && locationStatus == PermissionStatus.Granted)
            {
                if (m_BluetoothLe == null)
                {
                    m_BluetoothLe = CrossBluetoothLE.Current;
                    m_BluetoothLe.StateChanged += OnStateChanged;
                }
            }
            else
            {
                // Losing either permission unsubscribes and drops the adapter. After that, the
                // enabled and supported queries return false, and starting or stopping a scan does
                // nothing.
                if (m_BluetoothLe != null)
                    m_BluetoothLe.StateChanged -= OnStateChanged;
                m_BluetoothLe = null;
            }
            return m_BluetoothLe != null;
        }

        public override Task<bool> GetBluetoothEnabledAsync() => Task.FromResult(m_BluetoothLe?.IsOn ?? false);
        public override Task<bool> GetBluetoothSupportedAsync() => Task.FromResult(m_BluetoothLe?.IsAvailable ?? false);

        public override async Task StartScanAsync()
        {
            if (m_BluetoothLe == null)
                return;
            if (m_IsScanning)
                return;
            m_IsScanning = true;
            // Subscribing before the scan starts means no discovery raised at scan start is
            // missed; the scan is filtered to GattServiceId.
            m_BluetoothLe.Adapter.DeviceDiscovered += OnDeviceDiscovered;
            await m_BluetoothLe.Adapter.StartScanningForDevicesAsync(new[] { GattServiceId }).ConfigureAwait(false);
        }

        public void ClearDevices()
        {
            ScannedDevices.Clear();
        }

        public override async Task StopScanAsync()
        {
            if (m_BluetoothLe == null)
                return;
            // The handler is removed even when no scan is running, and a cancelled stop is
            // ignored. The finally block clears the flag on every path, including the early return
            // inside the try.
            m_BluetoothLe.Adapter.DeviceDiscovered -= OnDeviceDiscovered;
            try
            {
                if (!m_IsScanning)
                    return;
                await m_BluetoothLe.Adapter.StopScanningForDevicesAsync().ConfigureAwait(false);
            }
            catch (global::System.Threading.Tasks.TaskCanceledException)
            {
            }
            finally
            {
                m_IsScanning = false;
            }
            return;
        }

        async void OnDeviceDiscovered(object sender, DeviceEventArgs e)
        {
            // RSSI is narrowed to short. AddDevice runs on the UI thread, so the collection's
            // change notifications are raised there.
            BleDevice device = new BleDevice(e.Device, (short)e.Device.Rssi);
            await ThreadHelper.RunOnUIThreadAsync(() => { AddDevice(device); }).ConfigureAwait(false);
        }

        void OnStateChanged(object sender, BluetoothStateChangedArgs e)
        {
            FireBluetoothStatusChanged();
        }
    }
}
