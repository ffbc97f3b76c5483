// Stand-in for Plugin.BLE (stand-in only, [phone]): IBlePeripheral, what a simulated Bluetooth LE device gives the radio.
using System;
using System.Collections.Generic;

namespace Plugin.BLE.Abstractions
{
    /// <summary>
    /// [phone] A simulated Bluetooth LE device: its advertisement and one GATT service with a write
    /// and a notify characteristic. The phone switches it on and off through <see cref="BleRadio"/>.
    /// </summary>
    public interface IBlePeripheral
    {
        /// <summary>
        /// The device's identity, as Plugin.BLE on Android gives it: the Bluetooth address in the
        /// last six bytes (00000000-0000-0000-0000-AABBCCDDEEFF).
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// The received signal strength at the phone, in dBm.
        /// </summary>
        int Rssi { get; }

        /// <summary>
        /// The advertising data: the name (CompleteLocalName), the service id
        /// (UuidsComplete128Bit, see AdvertisementExtensions.ToAdvertisedUuid) and manufacturer data.
        /// </summary>
        IList<AdvertisementRecord> Advertisement { get; }

        /// <summary>
        /// The GATT service offered once connected.
        /// </summary>
        Guid ServiceId { get; }

        /// <summary>
        /// The characteristic the phone writes to.
        /// </summary>
        Guid WriteCharacteristicId { get; }

        /// <summary>
        /// The characteristic the device notifies on.
        /// </summary>
        Guid NotifyCharacteristicId { get; }

        /// <summary>
        /// Takes the bytes of one write, in the order written, on the radio's thread; each call of
        /// <paramref name="notify"/> sends bytes back as notifications (20 bytes each, in order).
        /// </summary>
        void OnWrite(byte[] data, Action<byte[]> notify);
    }
}
