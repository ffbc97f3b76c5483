// Simulated device for the phone: an NTP5332 (ISO 15693) on an SC1805 loop indicator. It answers
// read single block (0x20), extended read single and multiple blocks (0x30, 0x33), extended write
// single block (0x31) and NXP's custom signature read (0xBD 04); blocks 256-383 are the write
// section, 384-511 the read section the indicator lays out (header, user and factory blocks).
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Android.Nfc;

namespace Devices.Nfc
{
    /// <summary>
    /// An NTP5332 chip with an SC1805 behind it.
    /// </summary>
    public class ChipNTP5332 : NfcChip
    {
        private const int BlockSize = 4;
        private const int ReadSection = 384 * BlockSize;

        /// <summary>Opens the chip in the file.</summary>
        public ChipNTP5332(string path, NfcDeviceFile file)
            : base(path, file, 512 * BlockSize)
        {
        }

        /// <inheritdoc/>
        public override Tag Tag
        {
            get
            {
                var id = new byte[8];
                Array.Copy(SHA1.HashData(Encoding.ASCII.GetBytes(File.Serial)), id, 6);
                id[6] = 0x04;
                id[7] = 0xE0;
                return new Tag(id, new[] { "android.nfc.tech.NfcV" }, this);
            }
        }

        /// <summary>Answers a request (flags, command, parameters) with the response flags first.</summary>
        protected override byte[] Answer(string tech, byte[] data)
        {
            switch (data[1])
            {
                case 0x20:
                    return Blocks(data[2], 1);
                case 0x30:
                    return Blocks(BitConverter.ToUInt16(data, 2), 1);
                case 0x33:
                    return Blocks(BitConverter.ToUInt16(data, 2), BitConverter.ToUInt16(data, 4) + 1);
                case 0x31:
                    Array.Copy(data, 4, Memory, BitConverter.ToUInt16(data, 2) * BlockSize, BlockSize);
                    Save();
                    return new byte[] { 0x00 };
                case 0xBD when data[2] == 0x04:
                    return new byte[] { 0x00 }.Concat(ConfigurationLayout.Signature(File)).ToArray();
                default:
                    return new byte[] { 0x01, 0x01 };
            }
        }

        /// <inheritdoc/>
        protected override void LayOut()
        {
            var user = ConfigurationLayout.IndicatorUser(File.Settings, 1);
            var image = ConfigurationLayout.Header(File, null).Concat(user).Concat(ConfigurationLayout.IndicatorFactory(File)).ToArray();
            Array.Copy(image, 0, Memory, ReadSection, image.Length);
        }

        private byte[] Blocks(int block, int count)
        {
            return new byte[] { 0x00 }.Concat(Memory.Skip(block * BlockSize).Take(count * BlockSize)).ToArray();
        }
    }
}
