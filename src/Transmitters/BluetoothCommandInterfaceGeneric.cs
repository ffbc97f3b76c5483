/*
 * Implements the generic Bluetooth command set with fixed hexadecimal command codes. CreateCommand
 * frames a code with a fixed "9A" field and optional data. The parsing methods split reply text on
 * Rx and read fields by position, turning hex fields into numbers through HexConverter with a
 * scale factor. When a reply is empty or too short, they return nothing or leave the target
 * unchanged.
 */
using System;
using System.Linq;
using System.Text;
using MineTra.Data;
using MineTra.Services;
using MineTra.Utilities;

namespace MineTra.Transmitters
{
    public class BluetoothCommandInterfaceGeneric : BluetoothCommandInterface
    {
        private const byte DynamicVariableLoopCurrent = 0;

        public BluetoothCommandInterfaceGeneric(string manufactureId) : base(manufactureId)
        {
            ReadApiVersionCommand = "FE";
            ReadIdentityCommand = "06";
            WriteIdentityCommand = "05";
            ReadConfigurationCommand = "41";
            WriteConfigurationCommand = "40";
            ReadLogCommand = "02";

            ResetToDefaultCommand = "0C";
            UnlockDeviceCommand = "08";
            ChangePasswordCommand = "07";
            SimulationCommand = "42";

            DeviceStatusCommand = "01";

            CommandRequestFormat = "{Stx}{0}{Etx}";
            CommandDataRequestFormat = "{Stx}{command}{Rx}{data}{Etx}";

            // A full reply is any prefix, then Stx and a response code starting with 0. Command,
            // device status, packet id and data follow, separated by Rx. It ends with Etx, a hex
            // checksum and a final carriage return.
            CommandResponseRegex = string.Format(@"^.*{0}(?<ResponseCode>0[0-9|A-F]){1}(?<Command>[0-9|A-F]+){2}(?<DeviceStatus>[0-9|A-F][0-9|A-F]){3}(?<PacketId>[0-9|A-F][0-9|A-F]){4}?(?<Data>.*){5}(?<Checksum>[0-9|A-F]+)\r$",
                                                 Stx,
                                                 Rx, Rx, Rx, Rx,
                                                 Etx);
        }

        public override string CreateCommand(string command, string data = null)
        {
            string preamble = "9A";

            // Command "06" with no data gives Stx 06 Rx 9A Etx; with data "1F" it gives Stx 06 Rx
            // 9A Rx 1F Etx.
            if (string.IsNullOrEmpty(data))
                return string.Format("{0}{1}{2}{3}{4}", Stx, command, Rx, preamble, Etx);

            return string.Format("{0}{1}{2}{3}{4}{5}{6}", Stx, command, Rx, preamble, Rx, data, Etx);
        }

        public override string GetProductId(string deviceInfo)
        {
            if (string.IsNullOrEmpty(deviceInfo))
                return string.Empty;

            var sections = deviceInfo.Split(Rx);

            // The product id is the sixth Rx-separated field; a reply with fewer than six fields
            // yields an empty string instead of throwing.
            return sections.Skip(5).Take(1).FirstOrDefault() ?? string.Empty;
        }

        public override void GetMonitoringDataFromLog(MonitoringData monitoringData, string apiVersion, string logData)
        {
            if (string.IsNullOrEmpty(logData))
                return;

            var sections = logData.Split(Rx);

            if (sections.Length < 11)
                return;

            // Field 4 carries the measured value: API version "1.0" reads it with Convert and
            // scale 1000, and any other version reads it with ConvertSingle.
            if (apiVersion == "1.0")
                monitoringData.Data = HexConverter.Convert(sections[4], 1000);
            else
                monitoringData.Data = HexConverter.ConvertSingle(sections[4]);

            // Current is reset first, so it stays 0 when no loop current variable is found.
            monitoringData.Current = 0;

            // Dynamic variables follow in groups of three fields starting at field 8: number, one
            // field unused here, then value. Only complete groups are read.
            for (int i = 8; i + 2 < sections.Length; i+=3)
            {
                // With 14 fields, groups start at 8 and 11; the next start, 14, fails the test 14
                // + 2 < 14.
                byte variableNumber = (byte)HexConverter.Convert(sections[i], 1);
                if (variableNumber == DynamicVariableLoopCurrent)
                {
                    // The first group whose number is the loop current variable wins; its value
                    // field is scaled by 1000 and the scan stops.
                    monitoringData.Current = HexConverter.Convert(sections[i + 2], 1000);
                    return;
                }
            }
        }

        public override DeviceStatusData GetDataFromDeviceStatus(string data)
        {
            if (string.IsNullOrEmpty(data))
                return null;

            var sections = data.Split(Rx);

            // Both the loop voltage and the temperature fields are needed, so fewer than two
            // fields gives null rather than a half-filled status.
            if (sections.Length < 2)
                return null;

            var deviceStatus = new DeviceStatusData();

            deviceStatus.LoopVoltage = HexConverter.Convert(sections[0], 1000);
            deviceStatus.DeviceTemperature = HexConverter.Convert(sections[1], 1);

            return deviceStatus;
        }
    }
}
