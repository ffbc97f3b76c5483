// Stand-in for Plugin.BLE: Characteristic, a GATT characteristic of a simulated device.
using System;
using System.Threading;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;

namespace Plugin.BLE.Android
{
    /// <summary>
    /// A characteristic: writes go over the air to the device, which answers with notifications.
    /// </summary>
    public class Characteristic : ICharacteristic
    {
        private readonly Device m_Device;
        private volatile bool m_Notifying;

        internal Characteristic(Device device, Guid id, CharacteristicPropertyType properties)
        {
            m_Device = device;
            Id = id;
            Properties = properties;
        }

        /// <inheritdoc/>
        public event EventHandler<CharacteristicUpdatedEventArgs> ValueUpdated;

        /// <inheritdoc/>
        public Guid Id { get; }

        /// <inheritdoc/>
        public string Uuid => Id.ToString();

        /// <inheritdoc/>
        public CharacteristicPropertyType Properties { get; }

        /// <inheritdoc/>
        public bool CanWrite => (Properties & (CharacteristicPropertyType.Write | CharacteristicPropertyType.WriteWithoutResponse)) != 0;

        /// <inheritdoc/>
        public bool CanUpdate => Properties.HasFlag(CharacteristicPropertyType.Notify);

        /// <inheritdoc/>
        public byte[] Value { get; private set; }

        /// <inheritdoc/>
        public CharacteristicWriteType WriteType { get; set; }

        /// <summary>
        /// Sends the bytes to the device. With a response (the default for a Write characteristic)
        /// the task completes once the device has taken them.
        /// </summary>
        public async Task<bool> WriteAsync(byte[] data, CancellationToken cancellationToken = default)
        {
            if (!CanWrite)
            {
                throw new InvalidOperationException("The characteristic cannot be written.");
            }
            if (m_Device.State != DeviceState.Connected)
            {
                return false;
            }
            var bytes = (byte[])data.Clone();
            Value = bytes;
            var sent = m_Device.Transmit(() => m_Device.Peripheral.OnWrite((byte[])bytes.Clone(), m_Device.Notify));
            bool withResponse = WriteType == CharacteristicWriteType.WithResponse
                || (WriteType == CharacteristicWriteType.Default && Properties.HasFlag(CharacteristicPropertyType.Write));
            if (withResponse)
            {
                await sent.WaitAsync(cancellationToken).ConfigureAwait(false);
            }
            return true;
        }

        /// <inheritdoc/>
        public Task StartUpdatesAsync()
        {
            if (!CanUpdate)
            {
                throw new InvalidOperationException("The characteristic does not notify.");
            }
            m_Notifying = true;
            return Task.CompletedTask;
        }

        /// <inheritdoc/>
        public Task StopUpdatesAsync()
        {
            m_Notifying = false;
            return Task.CompletedTask;
        }

        /// <summary>
        /// A notification arrived: passed on while updates are started.
        /// </summary>
        internal void Receive(byte[] packet)
        {
            if (!m_Notifying)
            {
                return;
            }
            Value = packet;
            ValueUpdated?.Invoke(this, new CharacteristicUpdatedEventArgs(this));
        }
    }
}
