using System.Threading;
using System.Threading.Tasks;
using MineTra.Utilities;

namespace MineTra.Services
{
    /// <summary>
    /// A connection to a device as the monitoring page uses it, over Bluetooth or NFC.
    /// </summary>
    public interface IConnectionService
    {
        bool IsConnected { get; }

        ConnectionType ConnectionType { get; }

        /// <summary>
        /// Closes the connection and every device of this service.
        /// </summary>
        void CloseAll();

        /// <summary>
        /// Reads one sample; null when the device gave none.
        /// </summary>
        Task<MonitoringData> GetMonitoringDataAsync(string password, CancellationToken cancellationToken);

        /// <summary>
        /// Starts loop-current simulation at the given mA, or stops it when null.
        /// </summary>
        Task LoopSimulationAsync(double? milliAmpere, string password, CancellationToken cancellationToken);
    }
}
