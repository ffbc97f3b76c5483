// Stand-in for Plugin.BLE: IDevice, a remote Bluetooth LE device.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Plugin.BLE.Abstractions.Contracts
{
    /// <summary>
    /// A remote device found by a scan.
    /// </summary>
    public interface IDevice
    {
        /// <summary>
        /// The device's identity (on Android its address in the last six bytes).
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// The advertised name, or null.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The signal strength when last seen, in dBm.
        /// </summary>
        int Rssi { get; }

        /// <summary>
        /// The connection state.
        /// </summary>
        DeviceState State { get; }

        /// <summary>
        /// The advertising data when last seen.
        /// </summary>
        IList<AdvertisementRecord> AdvertisementRecords { get; }

        /// <summary>
        /// The GATT service <paramref name="id"/> of the connected device, or null when it has none.
        /// </summary>
        Task<IService> GetServiceAsync(Guid id, CancellationToken cancellationToken = default);
    }
}
