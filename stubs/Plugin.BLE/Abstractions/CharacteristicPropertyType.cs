// Stand-in for Plugin.BLE: CharacteristicPropertyType, what a GATT characteristic supports.
using System;

namespace Plugin.BLE.Abstractions
{
    /// <summary>
    /// The properties of a GATT characteristic, valued as the Bluetooth core specification's bits.
    /// </summary>
    [Flags]
    public enum CharacteristicPropertyType
    {
        /// <summary>
        /// Can be written without a response.
        /// </summary>
        WriteWithoutResponse = 0x04,

        /// <summary>
        /// Can be written with a response.
        /// </summary>
        Write = 0x08,

        /// <summary>
        /// Sends notifications.
        /// </summary>
        Notify = 0x10,

        /// <summary>
        /// Sends indications (notifications the receiver acknowledges).
        /// </summary>
        Indicate = 0x20
    }
}
