// Stand-in for Plugin.BLE: CharacteristicWriteType, how a characteristic is written.
namespace Plugin.BLE.Abstractions
{
    /// <summary>
    /// How a write is sent.
    /// </summary>
    public enum CharacteristicWriteType
    {
        /// <summary>
        /// With a response if the characteristic supports it, otherwise without.
        /// </summary>
        Default,

        /// <summary>
        /// The write completes when the peripheral has taken the data.
        /// </summary>
        WithResponse,

        /// <summary>
        /// The write completes once the data is sent.
        /// </summary>
        WithoutResponse
    }
}
