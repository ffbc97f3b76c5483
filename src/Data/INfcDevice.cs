/*
 * Contract for a connectable NFC device with async connect and disconnect, plus close.
 */
using System.Threading.Tasks;

namespace MineTra.Data
{
    public interface INfcDevice
    {
        bool IsConnected { get; }

        Task DisconnectAsync();
        Task ConnectAsync();
        void Close();
    }
}
