// Stand-in for Plugin.BLE: AdvertisementRecord, one field of a device's advertisement.
namespace Plugin.BLE.Abstractions
{
    /// <summary>
    /// One advertising data field: its type and its bytes.
    /// </summary>
    public class AdvertisementRecord
    {
        /// <summary>
        /// A field of the given type holding <paramref name="data"/>.
        /// </summary>
        public AdvertisementRecord(AdvertisementRecordType type, byte[] data)
        {
            Type = type;
            Data = data;
        }

        /// <summary>
        /// The field's type.
        /// </summary>
        public AdvertisementRecordType Type { get; }

        /// <summary>
        /// The field's bytes (for manufacturer data the company id first, little-endian).
        /// </summary>
        public byte[] Data { get; }
    }
}
