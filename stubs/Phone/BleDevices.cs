// Part of the phone (stubs/Phone): the Bluetooth LE devices within the phone's reach, one per device file.
using System.Collections.Generic;
using System.IO;
using Devices.Bluetooth;
using Plugin.BLE.Abstractions;

namespace Phone
{
    /// <summary>
    /// Switches the simulated Bluetooth transmitters on and off. A file's device is loaded once
    /// and kept, so that switching it off and on again keeps its identity and connection state.
    /// </summary>
    public class BleDevices
    {
        readonly Dictionary<string, BleTransmitter> m_Devices = new Dictionary<string, BleTransmitter>();

        /// <summary>Carries out "on FILE" or "off FILE".</summary>
        public void Switch(string command)
        {
            string[] words = command.Split(' ', 2);
            if (words.Length < 2 || (words[0] != "on" && words[0] != "off"))
            {
                throw new PhoneException("usage: ble on|off FILE");
            }
            string file = Path.GetFullPath(words[1].Trim());
            if (!m_Devices.TryGetValue(file, out var device))
            {
                if (!File.Exists(file))
                {
                    throw new PhoneException("no device file " + file);
                }
                device = new BleTransmitter(file);
                m_Devices.Add(file, device);
            }
            BleRadio.Switch(device, words[0] == "on");
        }
    }
}
