/*
 * Base NFC tag contract: identifier, connection state, maximum transceive length, connect and
 * disconnect.
 */
using System.Threading.Tasks;

namespace MineTra.Nfc
{
    public interface INfcTag
    {
        byte[] Identifier { get; }
        bool IsConnected { get; }
        int MaxTranceiveLength { get; }

        Task ConnectAsync();
        Task DisconnectAsync();
    }
}
