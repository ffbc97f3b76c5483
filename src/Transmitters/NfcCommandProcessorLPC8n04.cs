/*
 * Drives an LPC8N04 tag through a command mailbox. RunCommandAsync writes any payload into pages
 * starting at 4, writes a four-byte command record to Cmdout, then polls Cmdout until the tag
 * reports a status for that command. ReadResultAsync then reads results back from page 4. Every
 * command shares that page area and the packet counter, so a command's results are read before the
 * next command runs.
 */
using MineTra.Data;
using MineTra.Nfc;
using MineTra.Services;
using MineTra.Utilities;
using System;
using System.Text;
using System.Threading.Tasks;

namespace MineTra.Transmitters
{
    public class NfcCommandProcessorLPC8n04 : INfcCommandProcessor
    {
        const int PasswordLength = 8;

        enum Command : byte
        {
            DeviceStatus = 0x01,
            Log = 0x02,

            ChangePassword = 0x07,
            Unlock = 0x08,
            ResetToDefault = 0x0C,
            ConfigWrite = 0x40,
            ConfigRead = 0x41,

            ApiVersion = 0xFE,
            ManufactureId = 0xFF,
        }

        /// <summary>
        /// Starts at a random value, advances once per command, and wraps past 65535 in the default
        /// unchecked context.
        /// </summary>
        ushort packetID;

        public NfcCommandProcessorLPC8n04()
        {
            packetID = (ushort)new Random().Next(0, 65535);
        }

        /// <summary>
        /// Polling budget in milliseconds; WaitResponseAsync counts only its 50 ms delays against
        /// it, which allows 20 polls.
        /// </summary>
        readonly int ResponseTimeout = 1000;

        public async Task<string> GetProjectIdAsync(INfcDevice device)
        {
            var (manufactureID, deviceID, firmwareVersion) = await ReadProjectId(device as TagLPC8N04);
            return manufactureID;
        }

        /// <summary>
        /// Cmdout byte 0 is the status and byte 1 the command id. Success with command id 0 means
        /// no reply yet, so polling continues. Any other reply must name the sent command or
        /// NfcException is thrown, and a non-success status is returned for the caller to handle.
        /// </summary>
        private async Task<ResponseCode> WaitResponseAsync(TagLPC8N04 device, byte commandId)
        {
            int timeout = 0;
            while (timeout < ResponseTimeout)
            {
                byte[] rsp = await device.ReadCmdoutAsync();
                ResponseCode status = (ResponseCode)rsp[0];
                byte respCmd = rsp[1];
                if (status != ResponseCode.Success || respCmd != 0) // check if result not empty
                {
                    if (respCmd == commandId) { return status; }
                    throw new NfcException($"Unknown CommandID returned {respCmd}");
                }
                await Task.Delay(50);
                timeout += 50;
            }
            throw new NfcTimeoutException();

        }

        private async Task<byte[]> ReadResultAsync(TagLPC8N04 device, int page_count)
        {
            // Pages 4 through 4 + page_count are read, and the bytes are printed to the console in
            // hex, eight per line.
            byte[] result = await device.ReadPagesFastAsync(4, 4 + page_count);
            //For Debug
            var sb = new StringBuilder(8000);
            for (int i = 0; i < result.Length; i++)
            {
                if (i % 8 == 0) { sb.AppendLine(""); }
                sb.Append(result[i].ToString("X2") + " ");
            }
            Console.WriteLine(sb);
            return result;
        }

        private async Task<string> ReadApiVersion(TagLPC8N04 device)
        {
            await RunCommandAsync(device, Command.ApiVersion);

            byte[] result = await ReadResultAsync(device, 8);
            // ISO-8859-1 maps each byte to one character, and trailing NUL padding is trimmed.
            return Encoding.GetEncoding("ISO-8859-1").GetString(result, 0, result.Length).TrimEnd('\0');
        }

        private async Task<(string, string, ushort)> ReadProjectId(TagLPC8N04 device)
        {
            await RunCommandAsync(device, Command.ManufactureId);

            byte[] result = await ReadResultAsync(device, 8);

            // The reply is comma-separated: manufacturer id, device id, then a hex firmware
            // version; fewer than three fields throws.
            string[] all_data = Encoding.GetEncoding("ISO-8859-1").GetString(result, 0, result.Length).TrimEnd('\0').Split(',');
            if (all_data.Length < 3) { throw new Exception($"Wrong ManufactureId response {all_data}"); }
            string manufactureID = all_data[0];
            string deviceID = all_data[1];
            ushort firmwareVersion = HexConverter.ConvertU16(all_data[2]);
            return (manufactureID, deviceID, firmwareVersion);
        }

        private async Task RunCommandAsync(TagLPC8N04 device, Command commandId, byte[] payload = null)
        {
            // The current counter value is used and then advanced. Its two bytes follow
            // BitConverter's byte order, and the record ends with a zero byte.
            byte[] cur_packetID = BitConverter.GetBytes(packetID++);
            byte[] args = new byte[] { (byte)commandId, cur_packetID[0], cur_packetID[1], 0 };

            byte[] rsp = await device.ReadCmdoutAsync();

            // The page range comes from payload length divided by 4. A 16-byte password change
            // writes pages 4 to 8, and an 8-byte unlock writes pages 4 to 6.
            if (payload != null && payload.Length > 0)
                await device.WritePagesAsync(4, 4 + payload.Length / 4, payload);


            // The command record is written after any payload, and the tag gets 100 ms before
            // polling starts.
            await device.WriteCmdoutAsync(args);
            await Task.Delay(100);

            ResponseCode status = await WaitResponseAsync(device, (byte)commandId);
            // A non-success status becomes an NfcException carrying the status and command id.
            if (status != ResponseCode.Success)
            {
                throw new NfcException(new NfcResponse(status, (byte)commandId));
            }
        }


        public async Task ChangePasswordAsync(INfcDevice device, string password, string newPassword)
        {
            // Both passwords fall back to "0000" when empty and must fit in PasswordLength
            // characters. They are written one after the other as PasswordLength-sized fields.
            password = GetActualPassword(password);
            newPassword = GetActualPassword(newPassword);
            if (password.Length > PasswordLength || newPassword.Length > PasswordLength)
                throw new ArgumentOutOfRangeException($"Passwords can have a maximum of {PasswordLength} characters");
            var writer = new ByteWriter();
            writer.WriteASCIIString(password, PasswordLength);
            writer.WriteASCIIString(newPassword, PasswordLength);
            await RunCommandAsync(device as TagLPC8N04, Command.ChangePassword, writer.ToArray());
        }

        public async Task<DeviceStatusData> GetDeviceStatusAsync(INfcDevice device, string password)
        {
            await Task.Delay(10);
            return null;
        }

        public async Task<MonitoringData> GetMonitoringDataAsync(INfcDevice device, string password)
        {
            await Task.Delay(10);
            return null;
        }

        public Task<bool> IsOnlineAsync(INfcDevice device)
        {
            return Task.FromResult(true);
        }

        public async Task<NfcReadConfigurationResult> ReadConfigurationAsync(INfcDevice device, string password)
        {
            // Block 0 is requested through a one-byte payload; 1 / 4 is 0 in integer division, so
            // the page range passed is 4 to 4.
            byte block = 0x00;
            await RunCommandAsync(device as TagLPC8N04, Command.ConfigRead, new byte[] { block });

            byte[] config;
            //Read Config
            config = await ReadResultAsync(device as TagLPC8N04, 128);

            var configuration = new NfcTransmitterConfiguration(config);

            // The manufacturer id command reuses the same result pages, so it runs only after the
            // configuration bytes have been read.
            var (manufactureID, deviceID, firmwareVersion) = await ReadProjectId(device as TagLPC8N04);
            // The firmware version from the manufacturer id reply, as its four hex digits.
            configuration.Factory.FirmwareVersion = firmwareVersion.ToString("X4");

            return new NfcReadConfigurationResult(configuration, true);
        }

        public async Task ResetToDefaultAsync(INfcDevice device, string password)
        {
            // The device is unlocked first; if unlocking throws, the reset is never sent.
            await UnlockAsync(device, password);
            await RunCommandAsync(device as TagLPC8N04, Command.ResetToDefault);
        }

        public async Task StartSimulationAsync(INfcDevice device, double current)
        {
            await Task.Delay(10);
        }

        public async Task StopSimulationAsync(INfcDevice device)
        {
            await Task.Delay(10);
        }

        private static string GetActualPassword(string password)
        {
            // Null or empty becomes "0000".
            return string.IsNullOrEmpty(password) ? "0000" : password;
        }

        private async Task UnlockAsync(INfcDevice device, string password)
        {
            password = GetActualPassword(password);
            if (password.Length > PasswordLength)
                throw new ArgumentOutOfRangeException($"Passwords can have a maximum of {PasswordLength} characters");
            var writer = new ByteWriter();
            writer.WriteASCIIString(password, PasswordLength);
            await RunCommandAsync(device as TagLPC8N04, Command.Unlock, writer.ToArray());
        }

        public async Task WriteConfigurationAsync(INfcDevice device, INfcDeviceConfiguration configuration, string password)
        {
            // The steps run in order: unlock, read the device's configuration, merge it into the
            // given configuration, then write that configuration's ToArray(false) bytes.
            await UnlockAsync(device, password);
            //Update in memory.
            var res = await ReadConfigurationAsync(device, password);
            configuration.UpdateFromTransmitter(res.Configuration);
            // Update on device.
            var data = configuration.ToArray(false);

            await RunCommandAsync(device as TagLPC8N04, Command.ConfigWrite, data);
        }

        /// <summary>
        /// Fixed answers: no power cycle is needed, and monitoring is reported as neither supported
        /// nor available.
        /// </summary>
        public Task<bool> IsPowerCycleRequired(INfcDevice device)
        {
            return Task.FromResult(false);
        }

        public Task<bool> IsMonitoringSupported(INfcDevice device)
        {
            return Task.FromResult(false);
        }

        public Task<bool> IsMonitoringAvailable(INfcDevice device)
        {
            return Task.FromResult(false);
        }
    }
}
