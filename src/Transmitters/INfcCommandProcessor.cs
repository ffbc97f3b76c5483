using System.Threading.Tasks;
using MineTra.Data;
using MineTra.Services;

namespace MineTra.Transmitters
{
    /// <summary>
    /// The commands the app sends to a device over its NFC tag; NfcCommandProcessorFactory picks
    /// the processor that fits the tag.
    /// </summary>
    public interface INfcCommandProcessor
    {
        /// <summary>
        /// The device's manufacture (project) id.
        /// </summary>
        Task<string> GetProjectIdAsync(INfcDevice device);

        /// <summary>
        /// Reads the device's configuration.
        /// </summary>
        Task<NfcReadConfigurationResult> ReadConfigurationAsync(INfcDevice device, string password);

        /// <summary>
        /// Writes the configuration to the device.
        /// </summary>
        Task WriteConfigurationAsync(INfcDevice device, INfcDeviceConfiguration configuration, string password);

        /// <summary>
        /// Resets the device to its default configuration.
        /// </summary>
        Task ResetToDefaultAsync(INfcDevice device, string password);

        /// <summary>
        /// Changes the device's password.
        /// </summary>
        Task ChangePasswordAsync(INfcDevice device, string password, string newPassword);

        /// <summary>
        /// Reads the measured value and loop current (null when not supported).
        /// </summary>
        Task<MonitoringData> GetMonitoringDataAsync(INfcDevice device, string password);

        /// <summary>
        /// Starts driving the given loop current.
        /// </summary>
        Task StartSimulationAsync(INfcDevice device, double current);

        /// <summary>
        /// Stops the loop current simulation.
        /// </summary>
        Task StopSimulationAsync(INfcDevice device);

        /// <summary>
        /// Whether a written configuration takes effect only after the device is powered again.
        /// </summary>
        Task<bool> IsPowerCycleRequired(INfcDevice device);

        /// <summary>
        /// Whether monitoring is possible now.
        /// </summary>
        Task<bool> IsMonitoringAvailable(INfcDevice device);
    }
}
