// Stand-in for Plugin.BLE: CharacteristicUpdatedEventArgs, a notification received on a characteristic.
using Plugin.BLE.Abstractions.Contracts;

namespace Plugin.BLE.Abstractions.EventArgs
{
    /// <summary>
    /// The characteristic a notification arrived on; its Value holds the notified bytes.
    /// </summary>
    public class CharacteristicUpdatedEventArgs : System.EventArgs
    {
        /// <summary>
        /// A notification on <paramref name="characteristic"/>.
        /// </summary>
        public CharacteristicUpdatedEventArgs(ICharacteristic characteristic)
        {
            Characteristic = characteristic;
        }

        /// <summary>
        /// The characteristic.
        /// </summary>
        public ICharacteristic Characteristic { get; }
    }
}
