// Stand-in for Plugin.BLE: ConnectParameters, the options of a connection attempt.
namespace Plugin.BLE.Abstractions
{
    /// <summary>
    /// Options of a connection attempt.
    /// </summary>
    public struct ConnectParameters
    {
        /// <summary>
        /// Options: wait for an absent device to come on (<paramref name="autoConnect"/>), and use
        /// the LE transport on dual-mode devices (<paramref name="forceBleTransport"/>).
        /// </summary>
        public ConnectParameters(bool autoConnect, bool forceBleTransport)
        {
            AutoConnect = autoConnect;
            ForceBleTransport = forceBleTransport;
        }

        /// <summary>
        /// When true, connecting to a device out of reach waits until it comes on instead of failing.
        /// </summary>
        public bool AutoConnect { get; }

        /// <summary>
        /// When true, the LE transport is used; the simulated peripherals are LE-only, so the radio
        /// uses it either way.
        /// </summary>
        public bool ForceBleTransport { get; }
    }
}
