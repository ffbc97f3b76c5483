/*
 * Model of a configurable device that carries metadata, user sign and temperature unit. It is
 * updated from status data or a companion device. It yields its configuration as an NFC write
 * object or as Bluetooth strings, and reports its supported connection kinds and protocol.
 */
using MineTra.Data;
using MineTra.Utilities;
using MineTra.Transmitters;

namespace MineTra.Devices
{
    public interface IDevice
    {
        DeviceMetadata Metadata { get; set; }
        string UserSign { get; set; }
        TemperatureUnit Unit { get; set; }

        void UpdateFromDeviceStatus(DeviceStatusData deviceStatusData);
        void UpdateFromCompanionDevice(IDevice otherDevice);

        INfcDeviceConfiguration GetNfcConfigurationForWrite();
        string GetBluetoothConfiguration();
        string GetBluetoothIdentityConfiguration();
        
        bool IsBluetoothConnectionSupported { get; }
        bool IsNfcConnectionSupported { get; }
        
        ConfigurationProtocol GetConfigurationProtocol();
    }
}   
