/*
 * MIFARE tag that exchanges raw bytes, with an optional timeout.
 */
using System.Threading.Tasks;

namespace MineTra.Nfc
{
    public interface INfcMifareTag : INfcTag
    {
        Task<byte[]> TransceiveAsync(byte[] data);
        Task<byte[]> TransceiveAsync(byte[] data, int timeout);
    }
}
