// Stand-in for Plugin.BLE: IBluetoothLE, the phone's Bluetooth LE.
using System;
using Plugin.BLE.Abstractions.EventArgs;

namespace Plugin.BLE.Abstractions.Contracts
{
    /// <summary>
    /// The phone's Bluetooth LE: its state and its adapter.
    /// </summary>
    public interface IBluetoothLE
    {
        /// <summary>
        /// Raised when Bluetooth is switched on or off.
        /// </summary>
        event EventHandler<BluetoothStateChangedArgs> StateChanged;

        /// <summary>
        /// The state of the phone's Bluetooth.
        /// </summary>
        BluetoothState State { get; }

        /// <summary>
        /// Whether Bluetooth is switched on.
        /// </summary>
        bool IsOn { get; }

        /// <summary>
        /// Whether the phone has Bluetooth.
        /// </summary>
        bool IsAvailable { get; }

        /// <summary>
        /// The adapter that scans and connects.
        /// </summary>
        IAdapter Adapter { get; }
    }
}
