/*
 * Defines a transmitter model that keeps TransmitterBase's sensor setup and turns HART support on.
 * Both loading constructors chain to the metadata constructor first, so the flag is set before any
 * device info or configuration is applied.
 */
namespace MineTra.Transmitters
{
    public class Transmitter530 : TransmitterBase
    {
        #region Constructors

        public Transmitter530() : this(null) { }

        public Transmitter530(DeviceMetadata transmitterMetadata) : base(transmitterMetadata)
        {
            // This is the only behavioural difference from Transmitter330, which sets this flag to
            // false.
            IsHartSupported = true;
        }

        /// <summary>
        /// XML DeviceInfo and text based bluetooth configuration string.
        /// </summary>
        public Transmitter530(string deviceInfo, string configuration, DeviceMetadata transmitterMetadata) : this(transmitterMetadata)
        {
            InitializeDeviceInfo(deviceInfo);
            InitializeBluetoothConfiguration(configuration);
        }

        /// <summary>
        /// NFC
        /// </summary>
        public Transmitter530(INfcDeviceConfiguration configuration, DeviceMetadata transmitterMetadata) : this(transmitterMetadata)
        {
            InitializeNfcConfiguration(configuration);
        }

        #endregion
    }
}
