/*
 * Serves the same processor interface for an NTP5332 tag using plain block reads and writes, with
 * no command exchange. The read section is taken as 128 blocks from 384 and the write section as
 * 128 blocks from 256. Only reading and writing configuration touch the tag. IsOnlineAsync always
 * reports offline and a power cycle is always required. Monitoring is unsupported and unavailable,
 * and status and monitoring return null after 10 ms. Password change does nothing, and reset and
 * simulation only wait.
 */
using MineTra.Data;
using MineTra.Indicators.SC1805;
using MineTra.Nfc;
using MineTra.Services;
using MineTra.Transmitters.Nfc;
using MineTra.Utilities;
using System;
using System.Threading.Tasks;

namespace MineTra.Transmitters
{
    public class NfcCommandProcessorNTP5332 : INfcCommandProcessor
    {
        #region Constants

        public const byte ReadConfigurationCommand = 0x41;
        public const byte WriteConfigurationCommand = 0x40;
        public const byte ResetToDefaultCommand = 0x0C;

        #endregion

        public Task<string> GetProjectIdAsync(INfcDevice device)
        {
            // The project ID comes from the tag's signature bytes, with no page read.
            var signature = new NfcNxpSignature((device as TagNTP5332).Signature);
            return Task.FromResult(signature.ProjectId);
        }

        public Task ChangePasswordAsync(INfcDevice device, string password, string newPassword)
        {
            return Task.CompletedTask;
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
            return Task.FromResult(false);
        }

        #region Interface Functions

        /// <summary>
        /// Follows the same three-way choice between read and staged write sections as the NT3H2211
        /// offline path; the password is not used.
        /// </summary>
        public async Task<NfcReadConfigurationResult> ReadConfigurationAsync(INfcDevice device, string password)
        {
            var dev = device as TagNTP5332;

            NfcConfiguration pwConfiguration = null;
            var configuration = await GetReadSectionConfigurationAsync(dev);   // read section config always readable
            try
            {
                pwConfiguration = await GetWriteSectionConfigurationAsync(dev, configuration.Factory);     // write section config is pw protected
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
        /// ReadPagesAsync here takes a start block and a block count.
        /// </summary>
        private async Task<NfcConfiguration> GetReadSectionConfigurationAsync(TagNTP5332 device)
        {
            var bytes = await device.ReadPagesAsync(384, 128);    // read configuration
            return new NfcConfiguration(bytes);
        }

        private async Task<NfcConfiguration> GetWriteSectionConfigurationAsync(TagNTP5332 device, NfcFactoryConfig factory)
        {
            var bytes = await device.ReadPagesAsync(256, 128);    // write configuration
            return new NfcConfiguration(bytes, factory);
        }

        /// <summary>
        /// Always writes offline. It merges the read section into the caller's configuration,
        /// stages a write command with the password as given and refuses if the read section is
        /// write-disabled. It then writes, waits 500 ms and compares a read-back of the same
        /// length.
        /// </summary>
        public async Task WriteConfigurationAsync(INfcDevice device, INfcDeviceConfiguration configuration, string password)
        {
            var dev = device as TagNTP5332;

            var readSectionConfig = await GetReadSectionConfigurationAsync(dev);
            configuration.UpdateFromTransmitter(readSectionConfig);
            configuration.SetWriteCommand(password);

            // Write protection is judged from the read section, after the caller's object has
            // already been merged and given the write command.
            if (readSectionConfig.IsWriteDisabled)
                throw new NfcException(new NfcResponse(ResponseCode.WriteProtected, WriteConfigurationCommand, null));

            var data = configuration.ToArray();
            await dev.WritePagesAsync(256, data);   // only write command section

            await Task.Delay(500);

            // Reads back exactly the written length, in blocks of 4 bytes, to confirm the write.
            var readPwConfiguration = await dev.ReadPagesAsync(256, (ushort)(data.Length / 4));
            if (!configuration.TransmitterDataEquals(readPwConfiguration))
            {
                throw new System.Exception("Data not written in offline mode");
            }
        }

        public async Task ResetToDefaultAsync(INfcDevice device, string password)
        {
            await Task.Delay(10);
        }

        public async Task StartSimulationAsync(INfcDevice device, double current)
        {
            await Task.Delay(10);
        }

        public async Task StopSimulationAsync(INfcDevice device)
        {
            await Task.Delay(10);
        }
        #endregion

        #region Functions

        /// <summary>
        /// Null or empty maps to "0000"; other values pass through unchanged.
        /// </summary>
        private static string GetActualPassword(string password)
        {
            if (String.IsNullOrEmpty(password))
                return "0000";

            return password;
        }

        public Task<bool> IsPowerCycleRequired(INfcDevice device)
        {
            return Task.FromResult(true);
        }

        public Task<bool> IsMonitoringSupported(INfcDevice device)
        {
            return Task.FromResult(false);
        }

        public Task<bool> IsMonitoringAvailable(INfcDevice device)
        {
            return Task.FromResult(false);
        }

        #endregion

        #region Enumerations
        /// <summary>
        /// The values equal the byte constants of the NT3H2211 processor's command codes.
        /// </summary>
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

        #endregion
    }
}
