// Stand-in for Plugin.BLE: Plugin.BLE.Android.Device, a remote device reached over the simulated air.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.Extensions;

namespace Plugin.BLE.Android
{
    /// <summary>
    /// A simulated device as the phone sees it. What goes over the air (writes and notifications)
    /// travels one packet after the other on the radio's thread, never on the caller's.
    /// </summary>
    public class Device : IDevice
    {
        /// <summary>
        /// The bytes one notification carries (the default ATT MTU of 23 less 3).
        /// </summary>
        private const int NotificationSize = 20;

        private readonly Adapter m_Adapter;
        private readonly object m_AirLock = new object();
        private Task m_Air = Task.CompletedTask;
        private Service m_Service;

        internal Device(Adapter adapter, IBlePeripheral peripheral)
        {
            m_Adapter = adapter;
            Peripheral = peripheral;
            Id = peripheral.Id;
        }

        /// <inheritdoc/>
        public Guid Id { get; }

        /// <inheritdoc/>
        public string Name { get; private set; }

        /// <inheritdoc/>
        public int Rssi { get; private set; }

        /// <inheritdoc/>
        public DeviceState State { get; internal set; }

        /// <inheritdoc/>
        public IList<AdvertisementRecord> AdvertisementRecords { get; private set; }

        internal IBlePeripheral Peripheral { get; }

        /// <inheritdoc/>
        public async Task<IService> GetServiceAsync(Guid id, CancellationToken cancellationToken = default)
        {
            await Task.Yield();
            cancellationToken.ThrowIfCancellationRequested();
            if (State != DeviceState.Connected || id != Peripheral.ServiceId)
            {
                return null;
            }
            lock (m_AirLock)
            {
                return m_Service ?? (m_Service = new Service(this, id));
            }
        }

        /// <summary>
        /// Closes the GATT client: a connection still open ends without an event.
        /// </summary>
        public void CloseGatt()
        {
            m_Adapter.Drop(this);
        }

        /// <summary>
        /// Takes the name, signal strength and advertisement as the device advertises them now.
        /// </summary>
        internal void Heard()
        {
            AdvertisementRecords = Peripheral.Advertisement.ToList();
            Name = AdvertisementRecords.LocalName();
            Rssi = Peripheral.Rssi;
        }

        /// <summary>
        /// Marks the device disconnected; its notifications are off again.
        /// </summary>
        internal void Disconnect()
        {
            State = DeviceState.Disconnected;
            m_Service?.StopNotifications();
        }

        /// <summary>
        /// Sends <paramref name="packet"/> over the air after everything sent before; the task
        /// completes once it has arrived. Nothing arrives while the device is not connected.
        /// </summary>
        internal Task Transmit(Action packet)
        {
            lock (m_AirLock)
            {
                m_Air = m_Air.ContinueWith(_ =>
                {
                    if (State == DeviceState.Connected)
                    {
                        packet();
                    }
                }, TaskScheduler.Default);
                return m_Air;
            }
        }

        /// <summary>
        /// The peripheral's answer: sent as notifications of at most 20 bytes each.
        /// </summary>
        internal void Notify(byte[] data)
        {
            for (int offset = 0; offset < data.Length; offset += NotificationSize)
            {
                var packet = data.Skip(offset).Take(NotificationSize).ToArray();
                Transmit(() => m_Service?.Receive(packet));
            }
        }
    }
}
