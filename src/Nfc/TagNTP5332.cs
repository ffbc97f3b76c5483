/*
 * Adapts an ISO 15693 tag to INfcDevice by forwarding connection calls and mapping page reads and
 * writes onto extended multiple-block commands at high data rate. It also holds the signature
 * bytes read when it was created.
 */
using System.Threading.Tasks;

namespace MineTra.Nfc
{
    public class TagNTP5332 : Data.INfcDevice
    {
        private INfcIso15693Tag tag;

        public byte[] Signature { get; private set; }

        public TagNTP5332(INfcIso15693Tag tag, byte[] signature)
        {
            this.tag = tag;
            Signature = signature;
        }

        public bool IsConnected
        {
            get
            {
                return tag.IsConnected;
            }
        }

        /// <summary>
        /// Close does nothing, so the connection ends only through DisconnectAsync.
        /// </summary>
        public void Close()
        {
            // Can not close on this device
        }

        public Task ConnectAsync()
        {
            return tag.ConnectAsync();
        }

        public Task DisconnectAsync()
        {
            return tag.DisconnectAsync();
        }

        /// <summary>
        /// Page numbers and counts pass through unchanged as block numbers.
        /// </summary>
        public Task<byte[]> ReadPagesAsync(ushort blockNumber, ushort blockCount)
        {
            return tag.ExtendedReadMultipleBlock(NfcIso15693RequestFlag.HighDataRate, blockNumber, blockCount);
        }

        public Task WritePagesAsync(ushort blockNumber, byte[] data)
        {
            return tag.ExtendedWriteMultipleBlock(NfcIso15693RequestFlag.HighDataRate, blockNumber, data);
        }
    }
}
