/*
 * ISO 15693 tag contract that adds an identifier, block size, manufacturer code, custom commands,
 * and block reads and writes that take request flags. Standard single-block calls address blocks
 * with a byte, 0 to 255. Extended calls take a ushort, 0 to 65535, and can also read and write
 * several blocks.
 */
using System.Threading.Tasks;

namespace MineTra.Nfc
{
    public interface INfcIso15693Tag : INfcTag
    {
        byte[] Identifier { get; }
        int BlockSize { get; }
        byte ManufactureCode { get; }
        bool EmulateReadMultiple { get; set; }
        bool EmulateWriteMultiple { get; set; }

        Task<byte[]> CustomCommandAsync(NfcIso15693RequestFlag flags, byte commandCode, byte[] parameters = null);
        Task<byte[]> ReadSingleBlock(NfcIso15693RequestFlag flags, byte blockNumber);
        Task WriteSingleBlock(NfcIso15693RequestFlag flags, byte blockNumber, byte[] data);

        Task<byte[]> ExtendedReadSingleBlock(NfcIso15693RequestFlag flags, ushort blockNumber);
        Task ExtendedWriteSingleBlock(NfcIso15693RequestFlag flags, ushort blockNumber, byte[] data);
        Task<byte[]> ExtendedReadMultipleBlock(NfcIso15693RequestFlag flags, ushort blockNumber, ushort blockCount);
        Task ExtendedWriteMultipleBlock(NfcIso15693RequestFlag flags, ushort blockNumber, byte[] data);
    }
}
