// Simulated device for the phone: an LPC8N04 transmitter. Its NFC memory is a mailbox: parameters
// and results in the pages from 4, the command at page 0x85 ([command, id lo, id hi, 0]; a repeat
// of the same id is not run again), the status at page 0x86 ([code, command, 0, 0]). The
// transmitter's own configuration lies behind the NFC pages.
using System;
using System.Linq;
using System.Text;

namespace Devices.Nfc
{
    /// <summary>
    /// An LPC8N04 transmitter.
    /// </summary>
    public class ChipLPC8N04 : ChipNfcA
    {
        private const int NfcSize = 1024;
        private const int Results = 16;
        private const int ResultsLength = 129 * 4;
        private const int CommandPage = 0x85;
        private const int StatusPage = 0x86;

        private readonly Transmitter m_Transmitter;
        private uint m_LastCommand;

        /// <summary>Opens the transmitter in the file.</summary>
        public ChipLPC8N04(string path, NfcDeviceFile file)
            : base(path, file, NfcSize + 512)
        {
            m_Transmitter = new Transmitter(file, Memory, NfcSize);
        }

        /// <inheritdoc/>
        protected override byte[] Version => new byte[] { 0x00, 0x04, 0x09, 0x02, 0x00, 0x00, 0x13, 0x03 };

        /// <inheritdoc/>
        protected override int SectorPages => NfcSize / 4;

        /// <summary>A new command id at page 0x85 runs the command on the parameters from page 4.</summary>
        protected override void OnPageWritten(int page)
        {
            uint request = BitConverter.ToUInt32(Memory, CommandPage * 4);
            if (page != CommandPage || request == m_LastCommand)
            {
                return;
            }
            m_LastCommand = request;
            byte command = Memory[CommandPage * 4];
            var (code, data) = command == 0xFF
                ? (Transmitter.Success, Encoding.ASCII.GetBytes($"{File.ManufactureId},{File.Serial},{File.Firmware}"))
                : m_Transmitter.Execute(command, Memory.Skip(Results).Take(16).ToArray(), Memory, Results);
            Array.Clear(Memory, Results, ResultsLength);
            Array.Copy(data ?? Array.Empty<byte>(), 0, Memory, Results, Math.Min(ResultsLength, data?.Length ?? 0));
            Array.Copy(new byte[] { code, command, 0, 0 }, 0, Memory, StatusPage * 4, 4);
        }

        /// <inheritdoc/>
        protected override void LayOut()
        {
            base.LayOut();
            new Transmitter(File, Memory, NfcSize).LayOut();
        }
    }
}
