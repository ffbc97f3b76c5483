/*
 * Drives an NT3H2211 tag in front of a transmitter and picks one of two paths on each call. On the
 * online path, commands go through a command section in sector 0. On the offline path,
 * configuration is read and staged directly in sector 1 tag memory. GetIsOnlineAsync picks the
 * path from a bit in the system register. Every online command goes through RunCommandAsync, which
 * writes a 64-byte section to pages 240–255 and reads the reply from the same pages. Offline,
 * sector 1 pages 128–255 are read as the read section and pages 0–127 as the write section, and
 * passwords are checked against a SHA-1 hash in the read-section header.
 */
using MineTra.Data;
using MineTra.Nfc;
using MineTra.Services;
using MineTra.Transmitters.Nfc;
using MineTra.Utilities;
using Java.IO;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace MineTra.Transmitters
{
    public class NfcCommandProcessorNT3H2211 : INfcCommandProcessor
    {
        #region Constants

        /// <summary>
        /// Command codes placed in byte 0 of the command section; a response must echo the same
        /// code or RunCommandAsync throws.
        /// </summary>
        public const byte ApiVersionCommand = 0xFE;
        public const byte ReadConfigurationCommand = 0x41;
        public const byte WriteConfigurationCommand = 0x40;
        public const byte ResetToDefaultCommand = 0x0C;
        public const byte ManufactureIdCommand = 0xFF;
        public const byte LogCommand = 0x02;
        public const byte DeviceStatusCommand = 0x01;
        public const byte UnLockDeviceCommand = 0x08;
        public const byte ChangePasswordCommand = 0x07;
        public const byte SimulateCommand = 0x42;
        const byte DynamicVariableLoopCurrent = 0;
        /// <summary>
        /// Together with variable code 0, this unit code marks the log record whose value
        /// GetMonitoringDataFromLog reports as Current.
        /// </summary>
        const byte MicroAmpere = 0x27;

        /// <summary>
        /// Passwords are zero-padded to this length for the unlock and change commands and written
        /// as this many ASCII bytes into the hash input.
        /// </summary>
        const int PasswordLength = 8;
        /// <summary>
        /// The whole section is always written, so unused parameter bytes are sent as zeros across
        /// pages 240–255.
        /// </summary>
        const int CommandSectionSize = 64;
        const byte SystemRegister = 0xEC;

        #endregion

        #region Members

        public string ManufactureId { get; private set; }

        #endregion

        #region Constructors

        public NfcCommandProcessorNT3H2211()
        {
        }

        #endregion

        #region Interface Functions

        public Task<bool> IsOnlineAsync(INfcDevice device)
        {
            return GetIsOnlineAsync(device);
        }

        /// <summary>
        /// Reads the configuration header straight from pages 128–143 of sector 1 without checking
        /// the online flag, and returns its ManufactureId trimmed of surrounding whitespace.
        /// </summary>
        public async Task<string> GetProjectIdAsync(INfcDevice device)
        {

            var dev = device as TagNT3H2211;

            await dev.SelectSectorAsync(1);
            var buff = await dev.ReadPagesFastAsync(128, 143);
            var reader = new ByteReader(buff);
            var header = new ConfigurationHeader(reader);
            
            return header.ManufactureId.Trim();
        }


        public async Task<NfcReadConfigurationResult> ReadConfigurationAsync(INfcDevice device, string password)
        {
            var dev = device as TagNT3H2211;

            if (await GetIsOnlineAsync(dev))
            {
                try
                {
                    var configuration = await ReadConfigurationOnlineAsync(dev, password);
                    // Temperature and loop voltage are added on a best-effort basis; if the status
                    // call fails, the configuration is still returned as read.
                    await TryUpdateConfigurationWithDeviceStatusDataAsync(dev, configuration, password);
                    return new NfcReadConfigurationResult(configuration, true);
                }
                catch (Exception)
                {
                    throw;
                }
            }
            else
            {
                // Offline reads need no password check; the read section is readable and the write
                // section is parsed only if a command is staged there.
                return await ReadConfigurationOfflineAsync(dev, password);
            }
        }

        public async Task WriteConfigurationAsync(INfcDevice device, INfcDeviceConfiguration configuration, string password)
        {
            var dev = device as TagNT3H2211;

            if (await GetIsOnlineAsync(dev))
            {
                try
                {
                    // The device's current configuration is merged into the caller's object before
                    // the write-protection check, so that check sees the merged state.
                    var deviceConfig = await ReadConfigurationOnlineAsync(dev, password);
                    configuration.UpdateFromTransmitter(deviceConfig);
                    if (configuration.IsWriteDisabled)
                        throw new NfcException(new NfcResponse(ResponseCode.WriteProtected, WriteConfigurationCommand, null));
                    await WriteConfigurationOnlineAsync(dev, configuration);
                }
                catch (NfcException ex)
                {
                    // After unlocking, only the write is repeated; the read, merge and
                    // write-protection check are not run again.
                    if (ex.Response.ResponseCode == ResponseCode.ModeLocked || ex.Response.ResponseCode == ResponseCode.PasswordProtected)
                    {
                        await UnlockAsync(device, password);
                        await WriteConfigurationOnlineAsync(dev, configuration);
                    }
                    else
                        throw;
                }
                catch (IOException)
                {
                    throw;
                }
            }
            else
            {
                // The offline path works on an NfcTransmitterConfiguration; the "as" cast yields
                // null for any other implementation.
                var config = configuration as NfcTransmitterConfiguration;
                await WriteConfigurationOfflineAsync(device, config, password);
            }
        }

        public async Task ResetToDefaultAsync(INfcDevice device, string password)
        {
            // Online, the unlock is sent before the reset. A lock or password error from either
            // step sends another unlock and re-enters this method.
            if (await GetIsOnlineAsync(device))
            {
                try
                {
                    await UnlockAsync(device, password);
                    await RunCommandAsync(device, ResetToDefaultCommand, null, 500);
                }
                catch (NfcException ex)
                {
                    if (ex.Response.ResponseCode == ResponseCode.ModeLocked || ex.Response.ResponseCode == ResponseCode.PasswordProtected)
                    {
                        await UnlockAsync(device, password);
                        await ResetToDefaultAsync(device, password);
                    }
                    else
                        throw;
                }
            }
            else
            {
                await ResetToDefaultOfflineAsync(device, password);
            }
        }
        
        /// <summary>
        /// Device status needs the online command channel; offline it throws
        /// NotImplementedException instead of reading tag memory.
        /// </summary>
        public async Task<DeviceStatusData> GetDeviceStatusAsync(INfcDevice device, string password)
        {
            if (await GetIsOnlineAsync(device))
            {
                try
                {
                    return await GetDeviceStatusOnlineAsync(device, password);
                }
                catch (NfcException ex)
                {
                    if (ex.Response.ResponseCode == ResponseCode.ModeLocked || ex.Response.ResponseCode == ResponseCode.PasswordProtected)
                    {
                        await UnlockAsync(device, password);
                        return await GetDeviceStatusOnlineAsync(device, password);
                    }
                    throw;
                }
                catch (System.IO.IOException)
                {
                    throw;
                }
            }
            else
                throw new NotImplementedException("Device Status does not work offline");
        }

        public async Task ChangePasswordAsync(INfcDevice device, string password, string newPassword)
        {
            var dev = device as TagNT3H2211;
            if (await GetIsOnlineAsync(dev))
            {
                // Null or empty passwords become "0000" before the length check, so the check
                // applies to the mapped values.
                password = GetActualPassword(password);
                newPassword = GetActualPassword(newPassword);
    
                if (password.Length > PasswordLength || newPassword.Length > PasswordLength)
                    throw new ArgumentOutOfRangeException("Passwords can have a maximum of 8 characters");
    
                // The parameters are 16 bytes: the old password in bytes 0–7 and the new one in
                // bytes 8–15, each ASCII and zero-padded. For "abc" and "12345678" this gives 61
                // 62 63 00 00 00 00 00 followed by 31 32 33 34 35 36 37 38.
                var passwordBytes = BufferUtil.Pad(Encoding.ASCII.GetBytes(password), PasswordLength, 0);
                var newPasswordBytes = BufferUtil.Pad(Encoding.ASCII.GetBytes(newPassword), PasswordLength, 0);
                var buffer = new byte[PasswordLength * 2];
                System.Buffer.BlockCopy(passwordBytes, 0, buffer, 0, PasswordLength);
                System.Buffer.BlockCopy(newPasswordBytes, 0, buffer, PasswordLength, PasswordLength);
                await RunCommandAsync(dev, ChangePasswordCommand, buffer, 500);
            }
            else
                await ChangePasswordOfflineAsync(dev, password, newPassword);
        }

        public async Task StartSimulationAsync(INfcDevice device, double current)
        {
            if (await GetIsOnlineAsync(device))
            {
                // The current is sent in thousandths as two bytes, low first, after a start flag
                // of 1. For example, 12.5 gives 12500, hi 48 and lo 212, so the parameters are 1,
                // 212, 48. The byte casts keep only the low bits, so 65.536 and above do not fit.
                var intCurrent = (int)(current * 1000.0);
                var hi = (byte)(intCurrent / 256);
                var lo = (byte)(intCurrent % 256);
                var command = (byte)1;
                var bytes = new byte[] { command, lo, hi };
                await RunCommandAsync(device, SimulateCommand, bytes, 500);
            }
            else
                throw new NotImplementedException("Simulation not supported in offline mode");
        }

        public async Task StopSimulationAsync(INfcDevice device)
        {
            if (await GetIsOnlineAsync(device))
            {
                // Stopping uses the same command with a flag of 0 and no current bytes.
                var command = (byte)0;
                var bytes = new byte[] { command };
                await RunCommandAsync(device, SimulateCommand, bytes, 500);
            }
            else
                throw new NotImplementedException("Simulation not supported in offline mode");
        }

        /// <summary>
        /// Runs two commands in order: the API version, whose parsed text is passed on with the log
        /// bytes, and then the log. The device status from each response is copied in before its
        /// response code is checked, so an early return still carries the latest status.
        /// </summary>
        public async Task<MonitoringData> GetMonitoringDataAsync(INfcDevice device, string password)
        {
            try
            {
                var monitoringData = new MonitoringData();

                var result = await RunCommandAsync(device, ApiVersionCommand, null, 500);
                monitoringData.Status = result.DeviceStatus;
    
                if (result.ResponseCode != ResponseCode.Success)
                    return monitoringData;
    
                var apiVersion = GetApiVersion(result.Data);
    
                result = await RunCommandAsync(device, LogCommand, null, 500);
                monitoringData.Status = result.DeviceStatus;
    
                if (result.ResponseCode != ResponseCode.Success)
                    return monitoringData;
    
                GetMonitoringDataFromLog(monitoringData, apiVersion, result.Data);
    
                return monitoringData;
            }
            catch (NfcException ex)
            {
                if (ex.Response.ResponseCode == ResponseCode.ModeLocked || ex.Response.ResponseCode == ResponseCode.PasswordProtected)
                {
                    // After an unlock, the whole two-command sequence is repeated from the start.
                    await UnlockAsync(device, password);
                    return await GetMonitoringDataAsync(device, password);
                }
                throw;
            }
        }

        #endregion

        #region Functions

        private async Task<DeviceStatusData> GetDeviceStatusOnlineAsync(INfcDevice device, string password)
        {
            // Sets up the tag's sector before the status command; RunCommandAsync also selects
            // sector 0 itself.
            await (device as TagNT3H2211).SelectSectorAsync(0);
            var result = await RunCommandAsync(device, DeviceStatusCommand, null, 500);
            var data = new DeviceStatusData();

            if (result.Data != null)
            {
                // The status layout is a uint16 loop voltage in thousandths (24000 becomes 24.0),
                // then a uint16 temperature, then a uint32 hour count.
                using (var reader = new ByteReader(result.Data))
                {
                    data.LoopVoltage = reader.ReadUint16() / 1000.0;
                    data.DeviceTemperature = reader.ReadUint16();
                    data.HourCount = reader.ReadUint32();
                }
            }

            // With no response data, every field keeps its default.
            return data;
        }

        /// <summary>
        /// Sends the mapped password as 8 zero-padded ASCII bytes; any non-success reply surfaces
        /// as the NfcException from RunCommandAsync.
        /// </summary>
        async Task UnlockAsync(INfcDevice device, string password)
        {
            password = GetActualPassword(password);

            if (password.Length > PasswordLength)
                throw new ArgumentOutOfRangeException("Passwords can have a maximum of 8 characters");

            var bytes = BufferUtil.Pad(Encoding.ASCII.GetBytes(password), PasswordLength, 0);
            await RunCommandAsync(device, UnLockDeviceCommand, bytes, 500);
        }


        /// <summary>
        /// Performs a write-then-poll exchange. It selects sector 0, writes the full 64-byte
        /// section, waits the given delay and then reads pages 240–255 back and parses them. It
        /// throws NfcException when the reply is missing, echoes a different command or carries a
        /// non-success code, so callers only ever see successful responses.
        /// </summary>
        private static async Task<NfcResponse> RunCommandAsync(INfcDevice device, byte commandId, byte[] commandParameters = null, int millisecondDelay = 500)
        {
            var dev = device as TagNT3H2211;
            await dev.SelectSectorAsync(0);
            byte[] commandSection;

            // Without parameters, the section is the command byte followed by 63 zero bytes.
            if (commandParameters == null)
                commandSection = BufferUtil.Pad(new[] { commandId }, CommandSectionSize, 0);
            else
            {
                // With parameters, they start at byte 1 and the rest is zero-filled. More than 63
                // parameter bytes do not fit, and BlockCopy throws.
                commandSection = new byte[CommandSectionSize];
                commandSection[0] = commandId;
                System.Buffer.BlockCopy(commandParameters, 0, commandSection, 1, commandParameters.Length);
                BufferUtil.Fill(commandSection, 1 + commandParameters.Length, CommandSectionSize, 0);
            }
            await dev.WritePagesAsync(240, 255, commandSection);
            await Task.Delay(millisecondDelay);

            var responseBytes = await dev.ReadPagesAsync(240, 255);
            var response = NfcResponse.Parse(responseBytes);

            if (response == null || response.CommandId != commandId || response.ResponseCode != ResponseCode.Success)
                throw new NfcException(response);

            return response;
        }

        /// <summary>
        /// Prefers the online ManufactureId command, keeping the first 6 bytes of its data with
        /// trailing zero bytes trimmed. Any failure there is swallowed, and the ID is instead read
        /// from bytes 1–6 of the read section in sector 1.
        /// </summary>
        public static async Task<string> GetManufactureIdAsync(INfcDevice device)
        {

            var dev = device as TagNT3H2211;

            if (await GetIsOnlineAsync(dev))
            {
                try
                {
                    var response = await RunCommandAsync(dev, ManufactureIdCommand, null, 500);
                    return Encoding.ASCII.GetString(response.Data, 0, 6).TrimEnd('\0');
                }
                catch (Exception)
                {
                }
            }

            await dev.SelectSectorAsync(1);
            var bytes = await dev.ReadPagesFastAsync(128, 255);
            if (bytes == null || bytes.Length < 7)   // first byte is the config counter.  0xFF if not configured
                return null;
            // Unlike the online result, trailing zero bytes are not trimmed here.
            return Encoding.ASCII.GetString(bytes, 1, 6);
        }

        /// <summary>
        /// Any failure here, including the NotImplementedException an offline device causes, leaves
        /// Temperature and LoopVoltage as they were.
        /// </summary>
        private async Task TryUpdateConfigurationWithDeviceStatusDataAsync(INfcDevice device, NfcTransmitterConfiguration configuration, string password)
        {
            try
            {
                var status = await GetDeviceStatusAsync(device, password);
                configuration.Temperature = status.DeviceTemperature;
                configuration.LoopVoltage = status.LoopVoltage;
            }
            catch { }
        }

        /// <summary>
        /// Stages a write command in sector 1 pages 0–127 after UpdateConfigOfflineForWriteAsync
        /// has checked the password and chosen what to carry forward. It then waits 500 ms and
        /// reads the section back, throwing if TransmitterDataEquals reports a difference.
        /// </summary>
        private static async Task WriteConfigurationOfflineAsync(INfcDevice device, NfcTransmitterConfiguration configuration, string password)
        {
            var dev = device as TagNT3H2211;

            await UpdateConfigOfflineForWriteAsync(dev, configuration, password);

            // The check runs after the merge, so it reflects the stored configuration chosen from
            // the tag.
            if (configuration.IsWriteDisabled)
                throw new NfcException(new NfcResponse(ResponseCode.WriteProtected, WriteConfigurationCommand, null));

            await dev.SelectSectorAsync(1);
            var buffer = configuration.ToArray();
    
            await dev.WritePagesAsync(0, 127, buffer);   // only write command section
    
            await Task.Delay(500);
    
            await dev.SelectSectorAsync(1);
            var readPwConfiguration = await dev.ReadPagesFastAsync(0, 127);    // read Write command section
    
            if (!configuration.TransmitterDataEquals(readPwConfiguration))
            {
                throw new System.Exception("Data not written in offline mode");
            }
        }

        /// <summary>
        /// Checks the password against the read section, falling back to the empty password (mapped
        /// to "0000"), and writes the read configuration back carrying a reset-to-default command.
        /// If the fallback also fails, InvalidPassword is thrown before anything is written.
        /// </summary>
        public async Task ResetToDefaultOfflineAsync(INfcDevice device, string password)
        {
            var dev = device as TagNT3H2211;
            await dev.SelectSectorAsync(1);
            var readSectionConfig = await GetReadSectionConfigurationAsync(dev);

            // try the default password if the current password is wrong
            if (!IsValidPassword(readSectionConfig, password))
            {
                password = "";
                ValidatePassword(readSectionConfig, password);
            }

            readSectionConfig.SetResetToDefaultCommand(GetActualPassword(password));
            var buffer = readSectionConfig.ToArray();
            // Sector 1 is still selected from the start of this method, so pages 0–127 here are
            // the write section.
            await dev.WritePagesAsync(0, 127, buffer);
        }

        /// <summary>
        /// Chooses what to stage from the state of the write section. If nothing is staged, the
        /// read-section configuration is written with the old and new passwords. If a staged entry
        /// lacks either password, both are set on it. If the staged entry has both, its old
        /// password is kept, provided it still matches the read-section hash, and only the new one
        /// is replaced.
        /// </summary>
        private async Task ChangePasswordOfflineAsync(TagNT3H2211 device, string password, string newPassword)
        {
            await device.SelectSectorAsync(1);
            var readSectionConfig = await GetReadSectionConfigurationAsync(device);    // read section
            var pwConfig = await GetWriteSectionConfigurationAsync(device, readSectionConfig.Factory);   // write section

            var configuration = pwConfig;
            if (configuration == null)
            {
                // If the given password fails the hash check, the empty password is tried; if that
                // also fails, InvalidPassword is thrown and nothing is written.
                if (!IsValidPassword(readSectionConfig, password))
                {
                    password = "";
                    ValidatePassword(readSectionConfig, password);
                }

                configuration = readSectionConfig;
                configuration.SetWriteCommand(GetActualPassword(password), GetActualPassword(newPassword));    // retain all other attributes
            }
            else if (configuration.Header.NewPassword == null || configuration.Header.OldPassword == null)
            {
                if (!IsValidPassword(readSectionConfig, password))
                {
                    password = "";
                    ValidatePassword(readSectionConfig, password);
                }
                configuration.SetWriteCommand(GetActualPassword(password), GetActualPassword(newPassword));    // retain all other attributes
            }
            else
            {
                ValidatePassword(readSectionConfig, configuration.Header.OldPassword);
                configuration.SetWriteCommand(configuration.Header.OldPassword, GetActualPassword(newPassword));    // retain all other attributes
            }
            var buffer = configuration.ToArray();
            await device.WritePagesAsync(0, 127, buffer);    // Write section
        }

        /// <summary>
        /// Prepares an offline write on the caller's configuration object. It checks the password
        /// against the read-section hash and merges in whichever stored configuration should be
        /// carried forward, choosing by the state of the write section.
        /// </summary>
        private static async Task UpdateConfigOfflineForWriteAsync(TagNT3H2211 device, NfcTransmitterConfiguration configuration, string password)
        {
            await device.SelectSectorAsync(1);
            var readConfig = await GetReadSectionConfigurationAsync(device);
            var pwConfig = await GetWriteSectionConfigurationAsync(device, readConfig.Factory);

            // if write section has a reset to default command, read config using default password. don't retain password
            if (pwConfig == null || pwConfig.Header.Command == ResetToDefaultCommand)
            {
                // valid access pw may have gotten changed via mobile
                if (!IsValidPassword(readConfig, password))
                {
                    password = "";
                    ValidatePassword(readConfig, password);
                }

                configuration.UpdateFromTransmitter(readConfig);
                configuration.SetWriteCommand(GetActualPassword(password));
            }
            // if write section does not have old and new password, retain write section configuration. don't need to retain password
            else if (pwConfig.Header.NewPassword == null || pwConfig.Header.OldPassword == null)
            {
                // password may have gotten changed via Mobile
                if (!IsValidPassword(readConfig, password))
                {
                    password = "";
                    ValidatePassword(readConfig, password);
                }

                configuration.UpdateFromTransmitter(pwConfig); // need to retain the write section configuration because there are no new and old password fields to retain configuration info
                configuration.SetWriteCommand(GetActualPassword(password));
            }
            else
            {
                ValidatePassword(readConfig, pwConfig.Header.OldPassword);

                // While a password change is staged, the caller must give the staged new password.
                // For example, staged old "1111" and new "2222" accepts only "2222", and both stay
                // in the header.
                if (GetActualPassword(password) != pwConfig.Header.NewPassword)
                    throw new NfcException(new NfcResponse(ResponseCode.InvalidPassword, WriteConfigurationCommand, null));

                configuration.UpdateFromTransmitter(pwConfig);
                configuration.SetWriteCommand(pwConfig.Header.OldPassword, pwConfig.Header.NewPassword); // if range 2/3, keep the two passwords (otherwise could lose new password)
            }
        }

        /// <summary>
        /// The write section holds only a header and a user block, so the factory block comes from
        /// the read section. Returns null when no write or reset command is staged or when parsing
        /// fails. Relies on the caller having selected sector 1.
        /// </summary>
        private static async Task<NfcTransmitterConfiguration> GetWriteSectionConfigurationAsync(TagNT3H2211 device, FactoryConfigBase factory)
        {
            var bytes = await device.ReadPagesFastAsync(0, 127);  // write configuration
            if (!IsHeaderWrittenTo(bytes))
                return null;

            try
            {
                ConfigurationHeader header;
                UserConfigBase user;
                using (var reader = new ByteReader(bytes))
                {
                    header = new ConfigurationHeader(reader);
                    user = new UserConfigBase(reader);
                }

                return new NfcTransmitterConfiguration(header, user, factory);
            }
            catch { }

            return null;
        }

        private static async Task<NfcTransmitterConfiguration> GetReadSectionConfigurationAsync(TagNT3H2211 device)
        {
            // Relies on sector 1 being selected; all 128 pages are parsed as one configuration.
            var bytes = await device.ReadPagesFastAsync(128, 255);    // read configuration
            return new NfcTransmitterConfiguration(bytes);
        }

        /// <summary>
        /// Rebuilds the stored hash: SHA-1 over the mapped password as 8 ASCII bytes, the uint32
        /// config counter and the serial number as 16 bytes, compared with the header's command
        /// argument. Because the counter is part of the input, the same password gives a different
        /// hash when the counter differs.
        /// </summary>
        private static bool IsValidPassword(NfcTransmitterConfiguration configuration, string password)
        {
            var actualPassword = GetActualPassword(password);
    
            byte[] passwordBuff;
            using (var writer = new ByteWriter())
            {
                writer.WriteASCIIString(actualPassword, PasswordLength);
                writer.WriteUint32(configuration.User.ConfigCounter);
                writer.WriteASCIIString(configuration.Factory.SerialNumber, 16);
                passwordBuff = writer.ToArray();
            }
    
            var sha1 = new SHA1CryptoServiceProvider();
            var hashData = sha1.ComputeHash(passwordBuff);
    
            return hashData.SequenceEqual(configuration.Header.CommandArgument);
        }

        /// <summary>
        /// Failures always report WriteConfigurationCommand as the command, whichever operation
        /// asked.
        /// </summary>
        private static void ValidatePassword(NfcTransmitterConfiguration configuration, string password)
        {
            if (!IsValidPassword(configuration, password))
                throw new NfcException(new NfcResponse(ResponseCode.InvalidPassword, WriteConfigurationCommand, null));
        }

        /// <summary>
        /// Waits 25 ms, selects sector 0 and reads the SystemRegister page. For example, a first
        /// byte of 0x40 or 0xC0 means online, and 0x3F means offline.
        /// </summary>
        private static async Task<bool> GetIsOnlineAsync(INfcDevice device)
        {
            await Task.Delay(25);

            await (device as TagNT3H2211).SelectSectorAsync(0);
            var bytes = await (device as TagNT3H2211).ReadPagesAsync(SystemRegister);
            var byte0 = bytes[0];

            // bit 6 indicates that device is online
            const byte bitMask6 = 0x40;
            var online = (byte0 & bitMask6) != 0;
            return online;
        }

        /// <summary>
        /// Copies the serialised configuration from ToArray(true) into the write section, then
        /// issues WriteConfigurationCommand with a 1000 ms wait, twice the delay the other commands
        /// use.
        /// </summary>
        private static async Task WriteConfigurationOnlineAsync(TagNT3H2211 device, INfcDeviceConfiguration configuration)
        {
            await device.SelectSectorAsync(1);
            var buffer = configuration.ToArray(true);
            await device.WritePagesAsync(0, 127, buffer);
            await RunCommandAsync(device, WriteConfigurationCommand, null, 1000);
        }

        /// <summary>
        /// Keeps the first two numeric parts of a dotted version string. For example, "2.3.1"
        /// becomes "2.3". Fewer than three parts ("2.3"), a non-numeric part or empty data all give
        /// "1.0".
        /// </summary>
        string GetApiVersion(byte[] data)
        {
            if (data == null || data.Length == 0)
                return "1.0";

            using (var reader = new ByteReader(data))
            {
                var version = reader.ReadASCIIString(data.Length);
                var parts = version.Split('.');
    
                if (parts.Length < 3)
                    return "1.0";
    
                try
                {
                    return $"{int.Parse(parts[0])}.{int.Parse(parts[1])}";
                }
                catch
                {
                    return "1.0";
                }
            }
        }

        /// <summary>
        /// The read command must succeed first, but the configuration is then taken from the read
        /// section of sector 1 rather than from the response data. Lock or password errors unlock
        /// and retry this method.
        /// </summary>
        async Task<NfcTransmitterConfiguration> ReadConfigurationOnlineAsync(TagNT3H2211 device, string password)
        {
            try
            {
                await RunCommandAsync(device, ReadConfigurationCommand, null, 500);
                await device.SelectSectorAsync(1);
                var configBytes = await device.ReadPagesFastAsync(128, 255);
                return new NfcTransmitterConfiguration(configBytes);
            }
            catch (NfcException ex)
            {
                if (ex.Response.ResponseCode == ResponseCode.ModeLocked || ex.Response.ResponseCode == ResponseCode.PasswordProtected)
                { 
                
                    await UnlockAsync(device, password);
                    return await ReadConfigurationOnlineAsync(device, password);
                }
                else
                    throw;
            }
        }

        /// <summary>
        /// Returns the read section with true when nothing is staged, the read section with false
        /// when a reset is staged, and the staged write-section configuration with true otherwise.
        /// </summary>
        private async Task<NfcReadConfigurationResult> ReadConfigurationOfflineAsync(TagNT3H2211 device, string password)
        {
            await device.SelectSectorAsync(1);
            NfcTransmitterConfiguration pwConfiguration = null;
            NfcTransmitterConfiguration configuration = await GetReadSectionConfigurationAsync(device);   // read section config always readable
            try
            {
                pwConfiguration = await GetWriteSectionConfigurationAsync(device, configuration.Factory);     // write section config is pw protected
            }
            catch (InvalidOperationException)
            { }
            
            if (pwConfiguration == null)
            {
                return new NfcReadConfigurationResult(configuration, true);
            }
            else if (pwConfiguration.Header.Command == ResetToDefaultCommand)
            {
                return new NfcReadConfigurationResult(configuration, false);
            }
            else
            {
                return new NfcReadConfigurationResult(pwConfiguration, true);
            }
        }

        /// <summary>
        /// Treats the section as written only if its header parses and names a write or reset
        /// command; any parse error counts as not written.
        /// </summary>
        private static bool IsHeaderWrittenTo(byte[] configuration)
        {
            using (var reader = new ByteReader(configuration))
            {
                try
                {
                    var header = new ConfigurationHeader(reader);
                    return header.Command == WriteConfigurationCommand || header.Command == ResetToDefaultCommand;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Skips a fixed 20-byte prefix, keeping only the float as Data, and then scans the rest
        /// for the current.
        /// </summary>
        private void GetMonitoringDataFromLog(MonitoringData monitoringData, string apiVersion, byte[] logData)
        {
            using (var reader = new ByteReader(logData))
            {
                var deviceId1 = reader.ReadUint32();
                var deviceId2 = reader.ReadUint32();
                var volume = reader.ReadByte();
                var type = reader.ReadByte();
                monitoringData.Data = reader.ReadFloat();
                var units = reader.ReadByte();
                var percentRange = reader.ReadByte();
                var batteryVoltage = reader.ReadInt32();
    
                monitoringData.Current = 0;
                try
                {
                    byte varCode;
                    byte unit;
                    int value;
                    do
                    {
                        // Each record is 6 bytes: a variable code, a unit and an int32 value.
                        varCode = reader.ReadByte();
                        unit = reader.ReadByte();
                        value = reader.ReadInt32();
                    }
                    while (varCode != 0 || unit != MicroAmpere);
            
                    // The value is in thousandths, so 12500 becomes 12.5. If reading fails before
                    // a matching record, Current stays 0.
                    monitoringData.Current = value / 1000.0;
                }
                catch
                { } 
            }
        }

        /// <summary>
        /// Null or empty maps to "0000"; any other value, including whitespace, passes through
        /// unchanged.
        /// </summary>
        private static string GetActualPassword(string password)
        {
            if (String.IsNullOrEmpty(password))
                return "0000";

            return password;
        }

        /// <summary>
        /// A power cycle is reported as needed exactly when the tag is offline.
        /// </summary>
        public async Task<bool> IsPowerCycleRequired(INfcDevice device)
        {
            bool isOnline = await IsOnlineAsync(device);
            return !isOnline;
        }

        public Task<bool> IsMonitoringSupported(INfcDevice device)
        {
            return Task.FromResult(true);
        }

        public Task<bool> IsMonitoringAvailable(INfcDevice device)
        {
            return IsOnlineAsync(device);
        }

        #endregion

    }
}
