using MineTra.Devices;

namespace MineTra.ViewModels.Devices
{
    /// <summary>
    /// The view model of one device's configuration, whatever the device type.
    /// </summary>
    public interface IDeviceViewModel
    {
        IDevice Device { get; }

        /// <summary>
        /// True when the configuration was changed since it was loaded or saved.
        /// </summary>
        bool IsDirty { get; set; }

        /// <summary>
        /// True when every field of the configuration is valid.
        /// </summary>
        bool IsConfigurationValid { get; }

        /// <summary>
        /// The page that edits the configuration.
        /// </summary>
        string ConfigurationViewUri { get; }

        /// <summary>
        /// The page that monitors the device; empty when it has none.
        /// </summary>
        string MonitorViewUri { get; }
    }
}
