// Stand-in for Plugin.BLE: ICharacteristic, a GATT characteristic written to or notified on.
using System;
using System.Threading;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions.EventArgs;

namespace Plugin.BLE.Abstractions.Contracts
{
    /// <summary>
    /// A GATT characteristic.
    /// </summary>
    public interface ICharacteristic
    {
        /// <summary>
        /// Raised for each notification received while updates are started, on the radio's thread.
        /// </summary>
        event EventHandler<CharacteristicUpdatedEventArgs> ValueUpdated;

        /// <summary>
        /// The characteristic's UUID.
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// The UUID as text.
        /// </summary>
        string Uuid { get; }

        /// <summary>
        /// What the characteristic supports.
        /// </summary>
        CharacteristicPropertyType Properties { get; }

        /// <summary>
        /// Whether it can be written.
        /// </summary>
        bool CanWrite { get; }

        /// <summary>
        /// Whether it sends notifications.
        /// </summary>
        bool CanUpdate { get; }

        /// <summary>
        /// The bytes last written or notified.
        /// </summary>
        byte[] Value { get; }

        /// <summary>
        /// How writes are sent.
        /// </summary>
        CharacteristicWriteType WriteType { get; set; }

        /// <summary>
        /// Writes <paramref name="data"/>; false when the device is not connected.
        /// </summary>
        Task<bool> WriteAsync(byte[] data, CancellationToken cancellationToken = default);

        /// <summary>
        /// Starts receiving notifications.
        /// </summary>
        Task StartUpdatesAsync();

        /// <summary>
        /// Stops receiving notifications.
        /// </summary>
        Task StopUpdatesAsync();
    }
}
