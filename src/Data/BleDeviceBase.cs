using System;
using System.Threading.Tasks;
using MineTra.Extensions;
using MineTra.Services;
using MineTra.Transmitters;
using MineTra.Utilities;
using Newtonsoft.Json;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using Prism.Mvvm;

namespace MineTra.Data
{
    /// <summary>
    /// This class encapsulates a specific type of remote device
    /// </summary>
    public abstract class BleDeviceBase : BindableBase, IDisposable
    {
        /// <summary>
        /// The device name
        /// </summary>
        private string m_Name;

        /// <summary>
        /// The command protocol
        /// </summary>
        protected BluetoothCommandProtocolBase m_CommandProtocol;

        /// <summary>
        /// Event raised when this device connects or disconnects
        /// </summary>
        public event EventHandler ConnectionChanged;
        
        /// <summary>
        /// Class constructor
        /// </summary>
        public BleDeviceBase(string name, string presentationName, string address, short signalStrength)
        {
            this.Name = name;
            this.Address = address;
            this.PresentationName = presentationName;
            this.SignalStrength = signalStrength;
        }

        /// <summary>
        /// Gets the Bluetooth command interface
        /// </summary>
        public BluetoothCommandInterface CommandInterface => m_CommandProtocol?.CommandInterface;

        /// <summary>
        /// Gets or sets the device address
        /// </summary>
        public string Address { get; private set; }
        
        /// <summary>
        /// Gets or sets the received signal strength
        /// </summary>
        public short SignalStrength { get; private set; }

        /// <summary>
        /// Gets or sets the device name
        /// </summary>
        public string Name
        {
            get { return m_Name; }
            set { SetProperty(ref m_Name, value); }
        }

        /// <summary>
        /// Gets or sets the name shown to the user
        /// </summary>
        public string PresentationName { get; private set; }
        
        /// <summary>
        /// Gets the manufacture id of this device
        /// </summary>
        public string ManufactureId => CommandInterface?.ManufactureId;

        /// <summary>
        /// Gets a value indicating whether we are connected or not
        /// </summary>
        public virtual bool IsConnected => false;

        /// <summary>
        /// Returns the entire identity as JSON
        /// </summary>
        /// <returns>Json</returns>
        public async Task<string> ReadIdentityAsync()
        {
            // With no command protocol there is no response, so the result is empty.
            BluetoothResponse response = await (m_CommandProtocol?.SendCommandAsync(CommandInterface.ReadIdentityCommand, retries: 2) ?? Task.FromResult<BluetoothResponse>(null));
            return response?.Data ?? string.Empty;
        }

        /// <summary>
        /// Returns the current instrument API version
        /// </summary>
        public Task<BluetoothResponse> ReadApiVersionAsync(int retries = 2)
        {
            // The non-async readers return a null task when there is no protocol, so callers must
            // check for null before awaiting.
            return m_CommandProtocol?.SendCommandAsync(CommandInterface.ReadApiVersionCommand, retries: retries);
        }

        /// <summary>
        /// Reads the device state
        /// </summary>
        public Task<BluetoothResponse> ReadDeviceStatusAsync()
        {
            return m_CommandProtocol?.SendCommandAsync(CommandInterface.DeviceStatusCommand, retries: 2);
        }
        
        /// <summary>
        /// Returns the entire log as JSON
        /// </summary>
        /// <returns>Json</returns>
        public Task<BluetoothResponse> ReadLogAsync(int retries = 2)
        {
            return m_CommandProtocol?.SendCommandAsync(CommandInterface.ReadLogCommand, retries: retries);
        }

        /// <summary>
        /// Returns the entire configuration as JSON
        /// </summary>
        /// <returns>Json</returns>
        public async Task<string> ReadConfigurationAsync()
        {
            BluetoothResponse response = await (m_CommandProtocol?.SendCommandAsync(CommandInterface.ReadConfigurationCommand, retries: 2) ?? Task.FromResult<BluetoothResponse>(null));
            return response?.Data ?? string.Empty;
        }

        /// <summary>
        /// Writes the configuration as JSON provided
        /// </summary>
        /// <param name="configuration">The configuration to write</param>
        /// <returns>Json</returns>
        public async Task<ResponseCode?> WriteConfigurationAsync(string configuration)
        {
            var response = await (m_CommandProtocol?.SendCommandAsync(CommandInterface.WriteConfigurationCommand, data: configuration, retries: 2) ?? Task.FromResult<BluetoothResponse>(null));
            // MapResponseCode receives null when there was no response.
            return BluetoothResponse.MapResponseCode(response?.ResponseCode);
        }

        /// <summary>
        /// Writes the identity as JSON provided
        /// </summary>
        /// <param name="configuration">The identity to write</param>
        /// <returns>Json</returns>
        public async Task<ResponseCode?> WriteIdentityAsync(string configuration)
        {
            var response = await (m_CommandProtocol?.SendCommandAsync(CommandInterface.WriteIdentityCommand, data: configuration, retries: 2) ?? Task.FromResult<BluetoothResponse>(null));
            return BluetoothResponse.MapResponseCode(response?.ResponseCode);
        }
        
        /// <summary>
        /// Resets the instrument configuration to default
        /// </summary>
        /// <returns>Json</returns>
        public async Task<ResponseCode?> ResetToDefaultAsync()
        {
            var response = await (m_CommandProtocol?.SendCommandAsync(CommandInterface.ResetToDefaultCommand, retries: 2) ?? Task.FromResult<BluetoothResponse>(null));
            return BluetoothResponse.MapResponseCode(response?.ResponseCode);
        }

        /// <summary>
        /// Unlock the device for writing
        /// </summary>
        public async Task<ResponseCode?> UnlockDevice(string password)
        {
            var response = await (m_CommandProtocol?.SendCommandAsync(CommandInterface.UnlockDeviceCommand, data: GetActualPassword(password), retries: 2) ?? Task.FromResult<BluetoothResponse>(null));
            return BluetoothResponse.MapResponseCode(response?.ResponseCode);
        }

        /// <summary>
        /// Changes the device password
        /// </summary>
        public async Task<ResponseCode?> ChangePasswordAsync(string password, string newPassword)
        {
            // Old and new password are joined with char 30, the ASCII record separator, the same
            // delimiter used in the simulation payloads.
            string data = $"{GetActualPassword(password)}{BluetoothCommandInterface.Rx}{GetActualPassword(newPassword)}";
            
            var response = await (m_CommandProtocol?.SendCommandAsync(CommandInterface.ChangePasswordCommand, data: data, retries: 2) ?? Task.FromResult<BluetoothResponse>(null));
            return BluetoothResponse.MapResponseCode(response?.ResponseCode);
        }
        
        /// <summary>
        /// 4-20 current simulation start
        /// </summary>
        public async Task<ResponseCode?> StartSimulationAsync(double currentInUA)
        {
            // Current is given in µA and turned into four hex digits with a factor of 1000.0, as
            // HexConverter applies it.
            var current = HexConverter.Convert(currentInUA, "X4", 1000.0);
            // Payload is flag "01" (start), a separator, then the current value.
            string data = $"01{BluetoothCommandInterface.Rx}{current}";
            var response = await (m_CommandProtocol?.SendCommandAsync(CommandInterface.SimulationCommand, data: data, retries: 2) ?? Task.FromResult<BluetoothResponse>(null));
            return BluetoothResponse.MapResponseCode(response?.ResponseCode);
        }

        /// <summary>
        /// 4-20 current simulation stop
        /// </summary>
        public async Task<ResponseCode?> StopSimulationAsync()
        {
            // Flag "00" stops simulation; the current field is sent as zero.
            string data = $"00{BluetoothCommandInterface.Rx}0000";
            var response = await (m_CommandProtocol?.SendCommandAsync(CommandInterface.SimulationCommand, data: data, retries: 2) ?? Task.FromResult<BluetoothResponse>(null));
            return BluetoothResponse.MapResponseCode(response?.ResponseCode);
        }

        /// <summary>
        /// Pairs with this device
        /// </summary>
        public virtual Task<bool> PairAsync()
        {
            // The base type supports no pairing or connection; these default to false until a
            // subclass overrides them.
            return Task.FromResult(false);
        }

        /// <summary>
        /// Turns off pairing for this device
        /// </summary>
        public virtual Task<bool> UnpairAsync()
        {
            return Task.FromResult(false);
        }
        
        /// <summary>
        /// Attempts to connect to the service on the device and configures it accordingly
        /// </summary>
        /// <returns>Task</returns>
        public virtual Task<bool> ConnectAsync(ulong address = 0)
        {
            return Task.FromResult(false);
        }

        /// <summary>
        /// Disconnects from the current device
        /// </summary>
        public virtual void Disconnect()
        {
        }

        /// <summary>
        /// Disposes the underlying resources
        /// </summary>
        public virtual void Dispose()
        {
            
        }

        /// <summary>
        /// Fires the connection changed event
        /// </summary>
        protected virtual void FireConnectionChanged()
        {
            ConnectionChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Gets the password intended to be used with unlocking and changing passwords
        /// </summary>
        /// <param name="password">The password</param>
        /// <returns>Password if not null or empty, "0000" if empty or null</returns>
        private string GetActualPassword(string password)
        {
            if (string.IsNullOrEmpty(password))
            {
                // An empty or null password is sent as "0000", both for unlocking and for either
                // side of a password change.
                return "0000";
            }

            return password;
        }
    }
}
