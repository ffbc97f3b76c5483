// Simulated device for the phone: an NT3H2211 on a transmitter. Sector 0 holds the
// id, the session register (page 0xEC, bit 6: the transmitter is powered) and the mailbox (pages
// 240-255); sector 1 the write section (pages 0-127) and the read section (128-255). Offline it is
// memory only; online the transmitter answers the mailbox and keeps its configuration in the read
// section.
using System;
using System.Linq;

namespace Devices.Nfc
{
    /// <summary>
    /// An NT3H2211 chip with a transmitter behind it.
    /// </summary>
    public class ChipNT3H2211 : ChipNfcA
    {
        private const int SectorSize = 1024;
        private const int MailboxPage = 240;
        private const int WriteSection = SectorSize;
        private const int ReadSection = SectorSize + 512;

        private readonly Transmitter m_Transmitter;
        private int m_Sector;
        private bool m_IsSectorSelect;

        /// <summary>Opens the chip in the file.</summary>
        public ChipNT3H2211(string path, NfcDeviceFile file)
            : base(path, file, 2 * SectorSize)
        {
            m_Transmitter = new Transmitter(file, Memory, ReadSection);
            Memory[0xEC * 4] = (byte)(file.Online ? 0x40 : 0x00);
        }

        /// <inheritdoc/>
        protected override byte[] Version => new byte[] { 0x00, 0x04, 0x04, 0x05, 0x02, 0x02, 0x15, 0x03 };

        /// <inheritdoc/>
        protected override int SectorBase => m_Sector * SectorSize;

        /// <inheritdoc/>
        protected override int SectorPages => SectorSize / 4;

        /// <inheritdoc/>
        protected override byte[] Answer(string tech, byte[] data)
        {
            if (m_IsSectorSelect)
            {
                m_IsSectorSelect = false;
                m_Sector = data[0] & 1;
                return new byte[] { 0x0A };
            }
            if (data[0] == 0xC2 && data[1] == 0xFF)
            {
                m_IsSectorSelect = true;
                return new byte[] { 0x0A };
            }
            return base.Answer(tech, data);
        }

        /// <summary>
        /// Writing the last mailbox page hands the request to a powered transmitter; its answer
        /// (code, command, status, data) replaces the request.
        /// </summary>
        protected override void OnPageWritten(int page)
        {
            if (m_Sector != 0 || page != 255 || !File.Online)
            {
                return;
            }
            int mailbox = MailboxPage * 4;
            byte command = Memory[mailbox];
            var parameters = Memory.Skip(mailbox + 1).Take(63).ToArray();
            var (code, data) = m_Transmitter.Execute(command, parameters, Memory, WriteSection);
            Array.Clear(Memory, mailbox, 64);
            Memory[mailbox] = code;
            Memory[mailbox + 1] = command;
            if (data != null && command != 0x41)
            {
                Array.Copy(data, 0, Memory, mailbox + 3, Math.Min(61, data.Length));
            }
        }

        /// <inheritdoc/>
        protected override void LayOut()
        {
            base.LayOut();
            new Transmitter(File, Memory, ReadSection).LayOut();
        }
    }
}
