using MineTra.Utilities;
using MineTra.ViewModels;

namespace MineTra.Services
{
    /// <summary>
    /// The app's preferences: units, user sign, e-mail, connection choice, sampling interval,
    /// permission and licence state, and the password entered in this session.
    /// </summary>
    public interface ISettingsService
    {
        /// <summary>
        /// The monitoring sampling interval; one of SupportedSamplingIntervals.
        /// </summary>
        SamplingInterval SamplingInterval { get; set; }

        /// <summary>
        /// The sampling intervals offered in the monitoring settings.
        /// </summary>
        SamplingInterval[] SupportedSamplingIntervals { get; }

        /// <summary>
        /// Address of the Bluetooth device connected last.
        /// </summary>
        string ConnectedDevice { get; set; }

        /// <summary>
        /// The connection method preferred on the connect page.
        /// </summary>
        ConnectionType ConnectionType { get; set; }

        /// <summary>
        /// The connection methods the app offers.
        /// </summary>
        ConnectionType[] SupportedConnectionTypes { get; }

        /// <summary>
        /// The device password entered in this session.
        /// </summary>
        string Password { get; set; }

        /// <summary>
        /// The user sign written into configurations.
        /// </summary>
        string UserSign { get; set; }

        /// <summary>
        /// The default recipients of exported files.
        /// </summary>
        string DefaultEmail { get; set; }

        /// <summary>
        /// Whether the user granted Bluetooth use (Android before 12).
        /// </summary>
        bool BlePermissionGranted { get; set; }

        /// <summary>
        /// Whether the user granted location use for Bluetooth.
        /// </summary>
        bool LocationPermissionGranted { get; set; }

        /// <summary>
        /// The temperature unit values are shown in.
        /// </summary>
        TemperatureUnitViewModel CurrentTemperatureUnit { get; set; }

        /// <summary>
        /// Whether the licence of this build was accepted.
        /// </summary>
        bool IsLicenseAccepted { get; set; }

        /// <summary>
        /// Whether the permission page was completed.
        /// </summary>
        bool IsPermissionDone { get; set; }
    }
}
