// Stand-in for Plugin.BLE: AdvertisementRecordType, the advertising data types the radio and its peripherals use.
namespace Plugin.BLE.Abstractions
{
    /// <summary>
    /// Advertising data types, valued as the Bluetooth assigned numbers.
    /// </summary>
    public enum AdvertisementRecordType
    {
        /// <summary>
        /// Some of the 128-bit service UUIDs the device offers.
        /// </summary>
        UuidsIncomplete128Bit = 0x06,

        /// <summary>
        /// All of the 128-bit service UUIDs the device offers.
        /// </summary>
        UuidsComplete128Bit = 0x07,

        /// <summary>
        /// The device's complete name, UTF-8.
        /// </summary>
        CompleteLocalName = 0x09,

        /// <summary>
        /// Manufacturer data: company id (2 bytes, little-endian), then the manufacturer's bytes.
        /// </summary>
        ManufacturerSpecificData = 0xFF
    }
}
