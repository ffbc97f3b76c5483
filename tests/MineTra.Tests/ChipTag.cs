using System.Threading.Tasks;
using Devices.Nfc;
using MineTra.Nfc;

namespace MineTra.Tests
{
    /// <summary>
    /// Hands a simulated NFC-A chip to the app's NFC classes as the tag Android would give them.
    /// </summary>
    public class ChipTag : INfcMifareTag
    {
        private readonly NfcChip m_Chip;

        public ChipTag(NfcChip chip)
        {
            m_Chip = chip;
            Identifier = chip.Tag.GetId();
        }

        public byte[] Identifier { get; }

        public bool IsConnected => m_Chip.IsPresent;

        public int MaxTranceiveLength => 253;

        public Task ConnectAsync() => Task.CompletedTask;

        public Task DisconnectAsync() => Task.CompletedTask;

        public Task<byte[]> TransceiveAsync(byte[] data) => Task.FromResult(m_Chip.Transceive("android.nfc.tech.NfcA", data));

        public Task<byte[]> TransceiveAsync(byte[] data, int timeout) => TransceiveAsync(data);
    }
}
