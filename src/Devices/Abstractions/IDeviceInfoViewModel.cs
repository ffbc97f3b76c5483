/*
 * Read-only view of a device's identity, configuration state and live readings, all exposed as
 * display strings. Operating hours, ambient temperature and supply voltage each come with a flag
 * that tells whether the device supports that value. Reset-to-default and password change have
 * only a flag.
 */
namespace MineTra.Devices.Abstractions
{
    public interface IDeviceInfoViewModel
    {
        string ProductID { get; }

        bool IsConfigurationValid { get; }

        string Name { get; }
        string SerialNumber { get; }
        string PoNumber { get; }
        string HardwareVersion { get; }
        string FirmwareVersion { get; }

        string ConfigurationCounter { get; }
        string ConfigurationDate { get; }

        bool IsOperationHoursSupported { get; }
        string OperationalHours { get; }
        bool IsAmbientTemperatureSupported { get; }
        string AmbientTemperature { get; }
        bool IsSupplyVoltageSupported { get; }
        string SupplyVoltage { get; }
        bool IsResetToDefaultSupported { get; }

        bool IsChangePasswordSupported { get; }
    }
}
