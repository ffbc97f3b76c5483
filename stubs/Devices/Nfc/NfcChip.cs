// Simulated device for the phone: an NFC chip whose memory is kept in the device's JSON file. The
// phone holds it to the reader as an Android Tag; once taken away it answers nothing.
using System;
using System.Security.Cryptography;
using System.Text;
using Android.Nfc;

namespace Devices.Nfc
{
    /// <summary>
    /// A simulated NFC chip: its file, its memory and whether it is still in the phone's field.
    /// </summary>
    public abstract class NfcChip : ITagChip
    {
        private readonly string m_Path;
        private readonly object m_Lock = new object();
        private bool m_IsAway;

        /// <summary>Loads the chip's file; a fresh device lays out its memory and saves it.</summary>
        protected NfcChip(string path, NfcDeviceFile file, int memorySize)
        {
            m_Path = path;
            File = file;
            if (file.Memory == null)
            {
                Memory = new byte[memorySize];
                LayOut();
                Save();
            }
            else
            {
                Memory = Convert.FromHexString(file.Memory);
            }
        }

        /// <summary>The device's file.</summary>
        public NfcDeviceFile File { get; }

        /// <summary>The chip's memory.</summary>
        protected byte[] Memory { get; }

        /// <summary>The tag the phone discovers: the chip's id and technologies, answered by the chip.</summary>
        public abstract Tag Tag { get; }

        /// <summary>Opens the device in the file as its chip.</summary>
        public static NfcChip Open(string path)
        {
            var file = NfcDeviceFile.Load(path);
            switch (file.Chip)
            {
                case "NT3H2211":
                    return new ChipNT3H2211(path, file);
                case "LPC8N04":
                    return new ChipLPC8N04(path, file);
                case "NTP5332":
                    return new ChipNTP5332(path, file);
                default:
                    return new ChipNfcA(path, file, 1024);
            }
        }

        /// <inheritdoc/>
        public bool IsPresent => !m_IsAway;

        /// <summary>The phone is taken off the device: it answers nothing from now on.</summary>
        public void TakeAway()
        {
            m_IsAway = true;
        }

        /// <inheritdoc/>
        public byte[] Transceive(string tech, byte[] data)
        {
            lock (m_Lock)
            {
                if (m_IsAway)
                {
                    throw new TagLostException();
                }
                return Answer(tech, data);
            }
        }

        /// <summary>Answers one command.</summary>
        protected abstract byte[] Answer(string tech, byte[] data);

        /// <summary>Lays out the memory of a fresh device.</summary>
        protected abstract void LayOut();

        /// <summary>Keeps the memory and the device's state in its file.</summary>
        protected void Save()
        {
            File.Memory = Convert.ToHexString(Memory);
            File.Save(m_Path);
        }

        /// <summary>A 7-byte NXP id (first byte 04) derived from the serial number.</summary>
        protected byte[] NxpId()
        {
            var id = new byte[7];
            id[0] = 0x04;
            Array.Copy(SHA1.HashData(Encoding.ASCII.GetBytes(File.Serial ?? "")), 0, id, 1, 6);
            return id;
        }
    }
}
