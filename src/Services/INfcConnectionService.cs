using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using MineTra.Data;

namespace MineTra.Services
{
    /// <summary>
    /// The phone's NFC reader: its state, the tag held to it, and a connection to that device.
    /// PropertyChanged reports IsNfcEnabled changes.
    /// </summary>
    public interface INfcConnectionService : IConnectionService, INotifyPropertyChanged
    {
        bool IsNfcSupported { get; }

        bool IsNfcEnabled { get; }

        /// <summary>
        /// True when the platform reads a tag only during a scan the user starts.
        /// </summary>
        bool IsNfcManualScanRequired { get; }

        /// <summary>
        /// True while such a scan is open.
        /// </summary>
        bool IsNfcManualScanActive { get; }

        /// <summary>
        /// Raised when a tag is read.
        /// </summary>
        event EventHandler TagReceived;

        /// <summary>
        /// Ends the open manual scan, showing the message if one is given.
        /// </summary>
        void EndManualScan(string message = null);

        /// <summary>
        /// Waits for a tag and returns its connected device; cancelled by the token.
        /// </summary>
        Task<INfcDevice> ConnectAsync(CancellationToken cancellationToken);

        /// <summary>
        /// True when the device read last still answers.
        /// </summary>
        Task<bool> HasActiveDeviceAsync();
    }
}
