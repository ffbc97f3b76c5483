// Simulated device for the phone: a plain NFC-A tag answering GET_VERSION, READ,
// FAST_READ and WRITE over 4-byte pages; the base of the NT3H2211 and LPC8N04 chips.
using System;
using Android.Nfc;

namespace Devices.Nfc
{
    /// <summary>
    /// An NFC-A tag with 4-byte pages.
    /// </summary>
    public class ChipNfcA : NfcChip
    {
        private const byte Ack = 0x0A;

        /// <summary>Opens the tag in the file over memorySize bytes of pages.</summary>
        public ChipNfcA(string path, NfcDeviceFile file, int memorySize)
            : base(path, file, memorySize)
        {
        }

        /// <inheritdoc/>
        public override Tag Tag => new Tag(NxpId(), new[] { "android.nfc.tech.NfcA", "android.nfc.tech.MifareUltralight" }, this);

        /// <summary>The GET_VERSION answer.</summary>
        protected virtual byte[] Version => new byte[] { 0x00, 0x04, 0x04, 0x02, 0x01, 0x00, 0x0F, 0x03 };

        /// <summary>Byte offset in memory of the selected sector's page 0.</summary>
        protected virtual int SectorBase => 0;

        /// <summary>Pages addressed in one sector.</summary>
        protected virtual int SectorPages => Memory.Length / 4;

        /// <inheritdoc/>
        protected override byte[] Answer(string tech, byte[] data)
        {
            switch (data[0])
            {
                case 0x60:
                    return Version;
                case 0x30:
                    return Read(data[1], 4);
                case 0x3A:
                    return Read(data[1], data[2] - data[1] + 1);
                case 0xA2:
                    Array.Copy(data, 2, Memory, Offset(data[1]), 4);
                    OnPageWritten(data[1]);
                    Save();
                    return new[] { Ack };
                default:
                    throw new Java.IO.IOException("Transceive failed");
            }
        }

        /// <summary>Called after a page of the selected sector has been written.</summary>
        protected virtual void OnPageWritten(int page)
        {
        }

        /// <summary>Byte offset in memory of a page of the selected sector (pages roll over).</summary>
        protected int Offset(int page)
        {
            return SectorBase + (page % SectorPages) * 4;
        }

        /// <inheritdoc/>
        protected override void LayOut()
        {
            Array.Copy(NxpId(), Memory, 7);
        }

        private byte[] Read(int page, int count)
        {
            var result = new byte[count * 4];
            for (int i = 0; i < count; i++)
            {
                Array.Copy(Memory, Offset(page + i), result, i * 4, 4);
            }
            return result;
        }
    }
}
