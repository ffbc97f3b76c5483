/*
 * Defines the Bluetooth connection contract, a provider pairing it with NFC, and the shared base
 * class. The base keeps ScannedDevices ordered by signal strength and owns at most one
 * ConnectedDevice, whose ConnectionChanged it re-raises as its own. It routes simulation, status
 * and monitoring requests through that device and its command interface. The static Instance
 * points to the most recently constructed service, and the static lock guards list insertion.
 * Subclasses supply the adapter check and scan start and stop.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using MineTra.Utilities;
using Prism.Mvvm;
using Android.Content;
using Android.Locations;
using MineTra.Data;
using MineTra.ViewModels;
using MineTra.Enums;
using System.Linq;

namespace MineTra.Services
{
    public interface IBluetoothConnectionService : IConnectionService
    {
        void OnPause(object activity);
        void OnResume(object activity);

        /// <summary>
        /// The devices found by scanning, strongest signal first.
        /// </summary>
        ObservableCollection<BleDeviceBase> ScannedDevices { get; }

        /// <summary>
        /// Raised when Bluetooth is switched on or off.
        /// </summary>
        event EventHandler BluetoothStatusChanged;

        bool IsLocationEnabled { get; }

        BleDeviceBase ConnectedDevice { get; set; }

        bool ShouldDisconnectOnSleep { get; set; }

        void CloseConnectedDevice();

        void Disconnect();

        Task<BluetoothConnectViewModelResult> ConfigSimulationAsync(BleDeviceBase bleDevice, ConnectDeviceArguments connectDeviceArguments);

        /// <summary>
        /// Null when the device gave no status.
        /// </summary>
        Task<DeviceStatusData> GetDeviceStatusAsync(string password, CancellationToken cancellationToken);

        Task<bool> GetBluetoothEnabledAsync();

        Task StartScanAsync();

        Task StopScanAsync();

        /// <summary>
        /// Takes the adapter when the permissions allow; true when there is one.
        /// </summary>
        Task<bool> CheckBluetoothAdapter();
    }
    public class ConnectionServiceProvider : IConnectionServiceProvider
    {
        public ConnectionServiceProvider(IBluetoothConnectionService bluetoothConnectionService, INfcConnectionService nfcConnectionService)
        {
            BluetoothConnectionService = bluetoothConnectionService;
            // NfcConnectionService stays null when no NFC service is given or the device lacks
            // NFC, so callers must check it for null.
            if (nfcConnectionService != null && nfcConnectionService.IsNfcSupported)
            {
                NfcConnectionService = nfcConnectionService;
            }
        }

        public IBluetoothConnectionService BluetoothConnectionService { get; private set; }
        public INfcConnectionService NfcConnectionService { get; private set; }
    }
    public abstract class BluetoothConnectionServiceBase : BindableBase, IBluetoothConnectionService
    {
        public static IBluetoothConnectionService Instance { get; private set; }
        protected static readonly object m_SyncLock = new object();

        public ObservableCollection<BleDeviceBase> ScannedDevices { get; private set; }

        public event EventHandler BluetoothStatusChanged;

        public BluetoothConnectionServiceBase()
        {
            ScannedDevices = new ObservableCollection<BleDeviceBase>();
            ShouldDisconnectOnSleep = true;

            // Each construction overwrites the static Instance, so it refers to the last service
            // created.
            Instance = this;
        }
        public static Guid GattServiceId { get; protected set; }

        public bool IsLocationEnabled
        {
            get
            {
                try
                {
                    // LocationManager.IsLocationEnabled exists from Android 9 (API 28). On older
                    // systems the missing method raises NoSuchMethodError, which is treated as
                    // location enabled.
                    LocationManager locationManager = (LocationManager)Xamarin.Essentials.Platform.AppContext.GetSystemService(Android.Content.Context.LocationService);
                    return locationManager.IsLocationEnabled;
                }
                catch (Java.Lang.NoSuchMethodError)
                {
                    return true;
                }
            }
        }
        public void CloseAll()
        {
            // Disconnects first, then disposes every scanned device; this also disposes the former
            // connected device when it was in the list.
            Disconnect();
            foreach (var device in ScannedDevices)
            {
                device.Dispose();
            }
            ScannedDevices.Clear();
        }
        public void CloseConnectedDevice()
        {
            // Drops the device from the list, disconnects, disposes, then clears the property;
            // clearing it also unsubscribes the device's ConnectionChanged handler.
            var device = ConnectedDevice;
            if (device == null)
                return;
            ScannedDevices.Remove(device);
            device.Disconnect();
            device.Dispose();
            ConnectedDevice = null;
        }
        private BleDeviceBase m_ConnectedDevice;
        public BleDeviceBase ConnectedDevice
        {
            get
            {
                return m_ConnectedDevice;
            }
            set
            {
                // Skipping an identical value keeps the handler from being added twice. Otherwise
                // the handler moves from the old device to the new one, so only the current device
                // drives ConnectionChanged.
                if (m_ConnectedDevice == value)
                    return;
                if (m_ConnectedDevice != null)
                    m_ConnectedDevice.ConnectionChanged -= FireConnectionChanged;
                m_ConnectedDevice = value;
                if (m_ConnectedDevice != null)
                    m_ConnectedDevice.ConnectionChanged += FireConnectionChanged;
            }
        }

        public bool ShouldDisconnectOnSleep { get; set; }
        protected void AddDevice(BleDeviceBase device)
        {
            // A device whose address is already listed is disposed and the existing entry is kept,
            // so a repeat discovery does not update its signal strength.
            if (ScannedDevices.Any(scannedDevice => scannedDevice.Address == device.Address))
            {
                device.Dispose();
                return;
            }
            lock (m_SyncLock)
            {
                // Finds the first entry with a weaker signal and inserts before it, so equal
                // strengths keep discovery order. For example, adding -60 to [-40, -60, -80] stops
                // at -80, index 2, giving [-40, -60, -60 new, -80].
                int index = 0;
                foreach (var scannedDevice in ScannedDevices)
                {
                    if (device.SignalStrength > scannedDevice.SignalStrength)
                        break;
                    index++;
                }
                ScannedDevices.Insert(index, device);
            }
        }

        public abstract Task<bool> GetBluetoothEnabledAsync();
        public abstract Task<bool> GetBluetoothSupportedAsync();

        public abstract Task StartScanAsync();
        public abstract Task StopScanAsync();
        protected virtual void FireBluetoothStatusChanged() =>
            BluetoothStatusChanged?.Invoke(this, EventArgs.Empty);
        /// <summary>
        /// Re-raises with this service as sender, so listeners see the service rather than the
        /// device.
        /// </summary>
        protected void FireConnectionChanged(object sender, EventArgs eventArgs)
        {
            ConnectionChanged?.Invoke(this, EventArgs.Empty);
        }

        public async Task<BluetoothConnectViewModelResult> ConfigSimulationAsync(BleDeviceBase bleDevice, ConnectDeviceArguments connectDeviceArguments)
        {
            // IsConnected reflects ConnectedDevice, not bleDevice. If not connected, or if
            // ManufactureId is missing, the result is ConnectionLost. A null response maps to
            // WriteException, and any other non-success code maps to ResponseError.
            if (!IsConnected)
                return BluetoothConnectViewModelResult.ConnectionLost;
            if (string.IsNullOrEmpty(bleDevice.ManufactureId))
                return BluetoothConnectViewModelResult.ConnectionLost;
            ResponseCode? responseCode = null;

            if (connectDeviceArguments.SimulationDoStart)
            {
                responseCode = await bleDevice.StartSimulationAsync(connectDeviceArguments.SimulationCurrent);
            }
            else
            {
                responseCode = await bleDevice.StopSimulationAsync();
            }

            if (responseCode != ResponseCode.Success)
            {
                return responseCode == null ? BluetoothConnectViewModelResult.WriteException : BluetoothConnectViewModelResult.ResponseError;
            }

            return BluetoothConnectViewModelResult.Success;
        }

        public bool IsConnected => ConnectedDevice?.IsConnected ?? false;
        public ConnectionType ConnectionType => ConnectionType.Bluetooth;

        public event EventHandler ConnectionChanged;

        public void Disconnect()
        {
            if (IsConnected)
            {
                // Acts only while connected. Clearing ConnectedDevice unsubscribes its handler,
                // but the device stays in ScannedDevices.
                ConnectedDevice?.Disconnect();
                ConnectedDevice = null;
            }
        }
        /// <summary>
        /// Requires ConnectedDevice to be set. A value starts simulation at that current; null
        /// stops it.
        /// </summary>
        public async Task LoopSimulationAsync(double? milliAmpere, string password, CancellationToken cancellationToken)
        {
            if (milliAmpere != null)
            {
                await ConnectedDevice.StartSimulationAsync((double)milliAmpere).ConfigureAwait(false);
            }
            else
            {
                await ConnectedDevice.StopSimulationAsync().ConfigureAwait(false);
            }

        }

        public async Task<DeviceStatusData> GetDeviceStatusAsync(string password, CancellationToken cancellationToken)
        {
            // Requires ConnectedDevice to be set. A null read response gives null; otherwise the
            // command interface parses the response data.
            var response = await ConnectedDevice.ReadDeviceStatusAsync().ConfigureAwait(false);
            if (response == null)
                return null;
            return ConnectedDevice.CommandInterface.GetDataFromDeviceStatus(response.Data);
        }
        public async Task<MonitoringData> GetMonitoringDataAsync(string password, CancellationToken cancellationToken)
        {
            // Reads the API version first, because the log parser takes it, then reads the log;
            // either read returning null gives null. Status is set from each response, so the log
            // read's status is the one kept.
            var response = await ConnectedDevice.ReadApiVersionAsync().ConfigureAwait(false);
            if (response == null)
                return null;
            var apiVersion = GetApiVersion(response.Data);
            MonitoringData monitoringData = new MonitoringData();
            monitoringData.Status = response.DeviceStatus;
            response = await ConnectedDevice.ReadLogAsync().ConfigureAwait(false);
            if (response == null)
                return null;
            monitoringData.Status = response.DeviceStatus;
            ConnectedDevice.CommandInterface.GetMonitoringDataFromLog(monitoringData, apiVersion, response.Data);
            return monitoringData;
        }
        /// <summary>
        /// Keeps only major and minor as integers; for example, "02.3.7" gives "2.3". Empty input,
        /// fewer than three parts or a non-numeric part gives "1.0", so "2.3" also gives "1.0".
        /// </summary>
        private string GetApiVersion(string data)
        {
            if (string.IsNullOrEmpty(data))
                return "1.0";
            string[] splittedVersion = data.Split('.');
            if (splittedVersion.Length < 3)
                return "1.0";
            try
            {
                return string.Format("{0}.{1}", int.Parse(splittedVersion[0]), int.Parse(splittedVersion[1]));
            }
            catch (System.Exception)
            {
                return "1.0";
            }
        }

        public bool CanSendCommandImmediately(ConnectDeviceArguments connectDeviceArguments)
        {
            // Only ConfigSimulation requests qualify, and only while connected.
            return IsConnected && connectDeviceArguments.ConnectDeviceAction == ConnectDeviceAction.ConfigSimulation;
        }

        public async Task<bool> SendCommandImmediately(ConnectDeviceArguments connectDeviceArguments)
        {
            if (!CanSendCommandImmediately(connectDeviceArguments))
            {
                return false;
            }

            if (connectDeviceArguments.ConnectDeviceAction == ConnectDeviceAction.ConfigSimulation)
            {
                var result = await ConfigSimulationAsync(ConnectedDevice, connectDeviceArguments);
                if (result == BluetoothConnectViewModelResult.ConnectionLost)
                {
                    // A lost connection closes and removes the connected device, so later calls
                    // see the service as disconnected.
                    CloseConnectedDevice();
                }
                return result == BluetoothConnectViewModelResult.Success;
            }
            return false;
        }


        public void OnPause(object activity)
        {
            try
            {
                // Closes the connection and all scanned devices; any error is swallowed, so
                // pausing never throws.
                CloseAll();
            }
            catch (System.Exception)
            {
            }
        }
        public void OnResume(object activity)
        {
        }

        /// <summary>
        /// The base has no adapter, so it reports none; BluetoothConnectionService overrides this.
        /// </summary>
        public virtual Task<bool> CheckBluetoothAdapter()
        {
            return Task.FromResult(false);
        }
    }

}
