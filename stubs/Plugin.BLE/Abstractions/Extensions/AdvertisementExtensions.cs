// Stand-in for Plugin.BLE: AdvertisementExtensions, service UUIDs as they appear in advertising data.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Plugin.BLE.Abstractions.Extensions
{
    /// <summary>
    /// Reads and writes the fields of advertising data.
    /// </summary>
    public static class AdvertisementExtensions
    {
        /// <summary>
        /// The 16 bytes of a 128-bit UUID as advertised (little-endian: the last byte of the text first).
        /// </summary>
        public static byte[] ToAdvertisedUuid(this Guid id)
        {
            return id.ToByteArray(true).Reverse().ToArray();
        }

        /// <summary>
        /// The service UUIDs listed in the 128-bit UUID fields of <paramref name="records"/>.
        /// </summary>
        public static IEnumerable<Guid> AdvertisedServiceIds(this IEnumerable<AdvertisementRecord> records)
        {
            foreach (var record in records)
            {
                if ((record.Type == AdvertisementRecordType.UuidsComplete128Bit || record.Type == AdvertisementRecordType.UuidsIncomplete128Bit) && record.Data != null)
                {
                    for (int i = 0; i + 16 <= record.Data.Length; i += 16)
                    {
                        yield return new Guid(record.Data.Skip(i).Take(16).Reverse().ToArray(), true);
                    }
                }
            }
        }

        /// <summary>
        /// The name in the CompleteLocalName field of <paramref name="records"/>, or null.
        /// </summary>
        public static string LocalName(this IEnumerable<AdvertisementRecord> records)
        {
            var record = records.FirstOrDefault(r => r.Type == AdvertisementRecordType.CompleteLocalName && r.Data != null);
            return record == null ? null : Encoding.UTF8.GetString(record.Data);
        }
    }
}
