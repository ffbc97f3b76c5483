// Stand-in for Plugin.BLE: CrossBluetoothLE, the entry point to the phone's Bluetooth LE.
using System;
using Plugin.BLE.Abstractions.Contracts;

namespace Plugin.BLE
{
    /// <summary>
    /// Gives the phone's Bluetooth LE.
    /// </summary>
    public static class CrossBluetoothLE
    {
        private static readonly Lazy<IBluetoothLE> s_Current = new Lazy<IBluetoothLE>(() => new Android.BleImplementation());

        /// <summary>
        /// The phone's Bluetooth LE, made on first use.
        /// </summary>
        public static IBluetoothLE Current => s_Current.Value;
    }
}
