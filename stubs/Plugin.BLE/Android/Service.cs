// Stand-in for Plugin.BLE: Service, the GATT service of a simulated device.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;

namespace Plugin.BLE.Android
{
    /// <summary>
    /// The device's service with its write and notify characteristics (one characteristic with
    /// both when the device gives them the same id).
    /// </summary>
    public class Service : IService
    {
        private readonly List<Characteristic> m_Characteristics = new List<Characteristic>();
        private readonly Characteristic m_Notify;

        internal Service(Device device, Guid id)
        {
            Id = id;
            var write = device.Peripheral.WriteCharacteristicId;
            var notify = device.Peripheral.NotifyCharacteristicId;
            var writable = CharacteristicPropertyType.Write | CharacteristicPropertyType.WriteWithoutResponse;
            if (write == notify)
            {
                m_Notify = new Characteristic(device, write, writable | CharacteristicPropertyType.Notify);
                m_Characteristics.Add(m_Notify);
            }
            else
            {
                m_Notify = new Characteristic(device, notify, CharacteristicPropertyType.Notify);
                m_Characteristics.Add(new Characteristic(device, write, writable));
                m_Characteristics.Add(m_Notify);
            }
        }

        /// <inheritdoc/>
        public Guid Id { get; }

        /// <inheritdoc/>
        public Task<IReadOnlyList<ICharacteristic>> GetCharacteristicsAsync()
        {
            return Task.FromResult<IReadOnlyList<ICharacteristic>>(m_Characteristics.ToList());
        }

        /// <inheritdoc/>
        public Task<ICharacteristic> GetCharacteristicAsync(Guid id)
        {
            return Task.FromResult<ICharacteristic>(m_Characteristics.FirstOrDefault(c => c.Id == id));
        }

        /// <summary>
        /// A notification arrived on the notify characteristic.
        /// </summary>
        internal void Receive(byte[] packet)
        {
            m_Notify.Receive(packet);
        }

        /// <summary>
        /// The connection ended: notifications must be started again after the next connect.
        /// </summary>
        internal void StopNotifications()
        {
            m_Characteristics.ForEach(c => c.StopUpdatesAsync());
        }
    }
}
