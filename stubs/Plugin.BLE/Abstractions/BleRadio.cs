// Stand-in for Plugin.BLE (stand-in only, [phone]): BleRadio, the air between the phone and the simulated Bluetooth LE devices.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Plugin.BLE.Abstractions
{
    /// <summary>
    /// [phone] The simulated devices within the phone's reach that are switched on. The phone
    /// switches them; scanning finds them, and a connected device switched off is lost.
    /// </summary>
    public static class BleRadio
    {
        private static readonly object s_Lock = new object();
        private static readonly List<IBlePeripheral> s_Peripherals = new List<IBlePeripheral>();

        /// <summary>
        /// Raised with the device and whether it is now on.
        /// </summary>
        internal static event Action<IBlePeripheral, bool> Switched;

        /// <summary>
        /// [phone] The devices switched on.
        /// </summary>
        public static IReadOnlyList<IBlePeripheral> Peripherals
        {
            get
            {
                lock (s_Lock)
                {
                    return s_Peripherals.ToList();
                }
            }
        }

        /// <summary>
        /// [phone] Switches a device on (it advertises) or off (it stops and drops its connection).
        /// </summary>
        public static void Switch(IBlePeripheral peripheral, bool on)
        {
            lock (s_Lock)
            {
                if (on == s_Peripherals.Contains(peripheral))
                {
                    return;
                }
                if (on)
                {
                    s_Peripherals.Add(peripheral);
                }
                else
                {
                    s_Peripherals.Remove(peripheral);
                }
            }
            Switched?.Invoke(peripheral, on);
        }

        /// <summary>
        /// Whether the device is switched on.
        /// </summary>
        internal static bool IsOn(IBlePeripheral peripheral)
        {
            lock (s_Lock)
            {
                return s_Peripherals.Contains(peripheral);
            }
        }
    }
}
