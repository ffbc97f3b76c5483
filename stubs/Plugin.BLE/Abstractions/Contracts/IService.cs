// Stand-in for Plugin.BLE: IService, a GATT service of a connected device.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Plugin.BLE.Abstractions.Contracts
{
    /// <summary>
    /// A GATT service and its characteristics.
    /// </summary>
    public interface IService
    {
        /// <summary>
        /// The service's UUID.
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// All characteristics of the service.
        /// </summary>
        Task<IReadOnlyList<ICharacteristic>> GetCharacteristicsAsync();

        /// <summary>
        /// The characteristic <paramref name="id"/>, or null.
        /// </summary>
        Task<ICharacteristic> GetCharacteristicAsync(Guid id);
    }
}
