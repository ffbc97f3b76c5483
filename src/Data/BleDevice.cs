using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MineTra.Extensions;
using MineTra.Services;
using MineTra.Utilities;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;

namespace MineTra.Data
{
    /// <summary>
    /// This class encapsulates a specific type of remote device
    /// </summary>
    public class BleDevice : BleDeviceBase
    {
        /// <summary>
        /// The native device
        /// </summary>
        private IDevice m_Device;

        /// <summary>
        /// The service on the device used for communication
        /// </summary>
        private IService m_DeviceService;

        /// <summary>
        /// The current bluetooth adapter
        /// </summary>
        private IAdapter CurrentBleAdapter => Plugin.BLE.CrossBluetoothLE.Current.Adapter;

        /// <summary>
        /// Value used to keep track whether we've initialized the connection or not
        /// </summary>
        private bool m_IsConnectionInitialized;
    
        /// <summary>
        /// Class constructor
        /// </summary>
        public BleDevice(IDevice device, short signalStrength)
            : base(device.Name, GetPresentationName(device), device.GetAddress(), signalStrength)
        {
            // The base constructor reads the name, advertisement records and address from device,
            // so device must not be null.
            m_Device = device;
        }

        /// <summary>
        /// Gets a value indicating whether we are connected or not
        /// </summary>
        public override bool IsConnected => m_Device != null && m_Device.State != Plugin.BLE.Abstractions.DeviceState.Disconnected;

        /// <summary>
        /// Pairs with this device by connecting to it
        /// </summary>
        public override Task<bool> PairAsync()
        {
            return ConnectAsync();
        }

        /// <summary>
        /// Gets the service on the device used for communication
        /// </summary>
        /// <returns>Task</returns>
        private Task<IService> FindDeviceService(ulong bluetoothAddress)
        {
            return m_Device?.GetServiceAsync(BluetoothConnectionServiceBase.GattServiceId);
        }

        /// <summary>
        /// Turns off pairing for this device
        /// </summary>
        public override Task<bool> UnpairAsync()
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Connect the service to the remote device
        /// </summary>
        public override async Task<bool> ConnectAsync(ulong address = 0)
        {
            try
            {
                // Connects with the first ConnectParameters flag false and the second true.
                ConnectParameters connectParameters = new ConnectParameters(false, true);
                await CurrentBleAdapter.ConnectToDeviceAsync(m_Device, connectParameters);
            }
            catch (Plugin.BLE.Abstractions.Exceptions.DeviceConnectionException)
            {
                // If connection failed do not throw an exception
                return false;
            }
            
            // The service is looked up only once per connection; Disconnect clears it so the next
            // connect queries it again.
            if (m_DeviceService == null)
            {
                m_DeviceService = await m_Device.GetServiceAsync(BluetoothConnectionServiceBase.GattServiceId);
            }

            // Handlers are attached on every successful connect and removed in Disconnect.
            // Connecting twice without disconnecting attaches them twice.
            CurrentBleAdapter.DeviceConnected += OnDeviceConnected;
            CurrentBleAdapter.DeviceDisconnected += OnDeviceDisconnected;
            CurrentBleAdapter.DeviceConnectionLost += OnDeviceConnectionLost;

            await InitializeConnectionAsync().ConfigureAwait(false);
            return true;
        }

        /// <summary>
        /// Handler when the OS reports that the device have connected
        /// </summary>
        private async void OnDeviceConnected(object sender, Plugin.BLE.Abstractions.EventArgs.DeviceEventArgs e)
        {
            // Adapter events cover every device, so only events for this device are handled.
            if (e.Device != m_Device)
            {
                return;
            }

            // The event arrives on a background thread; the property change and initialization are
            // moved to the UI thread.
            await ThreadHelper.RunOnUIThreadAsync(() => OnDeviceConnected(e.Device)).ConfigureAwait(false);
        }

        /// <summary>
        /// Handler when the OS reports that the device have disconnected
        /// </summary>
        private async void OnDeviceDisconnected(object sender, Plugin.BLE.Abstractions.EventArgs.DeviceEventArgs e)
        {
            if (e.Device != m_Device)
            {
                return;
            }

            await ThreadHelper.RunOnUIThreadAsync(() => OnDeviceDisconnected(e.Device)).ConfigureAwait(false);
        }

        /// <summary>
        /// Handler when the device connection was lost
        /// </summary>
        private void OnDeviceConnectionLost(object sender, Plugin.BLE.Abstractions.EventArgs.DeviceEventArgs e)
        {
            if (e.Device != m_Device)
            {
                return;
            }

            // Raised directly, without posting to the UI thread.
            RaisePropertyChanged(nameof(IsConnected));
            FireConnectionChanged();
        }

        /// <summary>
        /// Handler when the device have connected
        /// </summary>
        private async void OnDeviceConnected(IDevice device)
        {
            RaisePropertyChanged(nameof(IsConnected));
            // InitializeConnectionAsync returns at once if the connection is already initialized,
            // so a reconnect event after ConnectAsync does not recreate the protocol.
            await InitializeConnectionAsync();
            FireConnectionChanged();
        }

        /// <summary>
        /// Handler when the device have disconnected
        /// </summary>
        private void OnDeviceDisconnected(IDevice device)
        {
            RaisePropertyChanged(nameof(IsConnected));
            FireConnectionChanged();
        }

        /// <summary>
        /// Closes gatt connection and the native device, to be called after service tries to disconnect
        /// </summary>
        public override void Dispose()
        {
            // Closing GATT applies only to the Plugin.BLE Android device type; on other types
            // Dispose does nothing.
            if (m_Device is Plugin.BLE.Android.Device device)
            {
                device.CloseGatt();
            }
        }

        /// <summary>
        /// Disconnects from the current device
        /// </summary>
        public override async void Disconnect()
        {
            CurrentBleAdapter.DeviceConnected -= OnDeviceConnected;
            CurrentBleAdapter.DeviceDisconnected -= OnDeviceDisconnected;
            CurrentBleAdapter.DeviceConnectionLost -= OnDeviceConnectionLost;

            if (m_DeviceService != null)
            {
                m_DeviceService = null;
            }

            if (m_Device != null)
            {
                try
                {
                    // Disconnect failures are ignored so the local state is still reset.
                    await CurrentBleAdapter.DisconnectDeviceAsync(m_Device);
                }
                catch (Exception)
                {
                    // noop
                }
            }

            if (m_CommandProtocol != null)
            {
                m_CommandProtocol = null;
            }
            
            // Resetting the flag lets the next connect build a new command protocol.
            m_IsConnectionInitialized = false;
        }

        /// <summary>
        /// Initializes the connection with the measurement device by initializing the command protocol
        /// </summary>
        /// <returns>Task</returns>
        private async Task InitializeConnectionAsync()
        {
            if (m_IsConnectionInitialized)
            {
                return;
            }

            // Indicate that we're initializing a connection, because we're running 100% in an asynchronous environment
            // there's a small risk that this method gets called multiple times before it actually completes, so we're
            // guarding against that with this
            m_IsConnectionInitialized = true;

            // m_DeviceService must already be set by ConnectAsync, since the protocol is built on
            // it.
            m_CommandProtocol = new BluetoothCommandProtocol(m_DeviceService);
            await m_CommandProtocol.InitializeAsync();

            await ThreadHelper.RunOnUIThreadAsync(() =>
            {
               RaisePropertyChanged(nameof(IsConnected));
            });
        }

        /// <summary>
        /// Extremely dodgy way to get the presentation name, but get's the job done
        /// </summary>
        private static string GetPresentationName(IDevice device)
        {
            // Builds a name from the manufacturer data: byte 3 becomes a prefix character and
            // bytes 4 to 7 form a big-endian id, e.g. 'A' with 12345678 gives "A1234.5678".
            var msdata = GetManufactureSpecificData(device.AdvertisementRecords);
            if (msdata != null && msdata.Length >= 8)
            {
                var instrumentId = ((uint)msdata[4] << 24) | ((uint)msdata[5] << 16) | ((uint)msdata[6] << 8) | msdata[7];
                // The id is padded to at least 4 digits, so an id below 1000 such as 999 gives "0999.".
                var digitsFormatted = instrumentId.ToString("D4").Insert(4, ".");
                var name = $"{Convert.ToChar(msdata[3])}{digitsFormatted}";
                return name;
            }

            // Without matching manufacturer data, the name is the device name plus the address
            // shortened to 20 characters.
            return $"{device.Name} ({device.GetAddress().TruncateWithDots(20)})";
        }

        /// <summary>
        /// Gets the manufacture specific data type from the advertisement records
        /// </summary>
        private static byte[] GetManufactureSpecificData(IList<AdvertisementRecord> advertisementRecords)
        {
            foreach (AdvertisementRecord record in advertisementRecords)
            {
                var data = record.Data;
                // Matches a record whose data starts with the bytes 0x95, 0x05 and is longer than
                // 2 bytes; the first match wins.
                if (data != null && data.Length > 2 && data[1] == 0x05 && data[0] == 0x95)
                {
                    return data;
                }
            }

            return null;
        }
    }
}
