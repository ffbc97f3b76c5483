/*
 * Defines a transmitter model that keeps TransmitterBase's sensor setup and only switches HART
 * support off. The string and NFC constructors each chain to the metadata constructor before
 * loading their state.
 */
namespace MineTra.Transmitters
{
    public class Transmitter330 : TransmitterBase
    {
        #region Constructors

        public Transmitter330() : this(null) { }

        public Transmitter330(DeviceMetadata transmitterMetadata) : base(transmitterMetadata)
        {
            // This is the only property the class assigns directly, and it is set before either
            // loading constructor applies its data.
            IsHartSupported = false;
        }

        /// <summary>
        /// XML DeviceInfo and text based bluetooth configuration string.
        /// </summary>
        public Transmitter330(string deviceInfo, string configuration, DeviceMetadata transmitterMetadata) : this(transmitterMetadata)
        {
            InitializeDeviceInfo(deviceInfo);
            InitializeBluetoothConfiguration(configuration);
        }

        /// <summary>
        /// NFC
        /// </summary>
        public Transmitter330(INfcDeviceConfiguration configuration, DeviceMetadata transmitterMetadata) : this(transmitterMetadata)
        {
            InitializeNfcConfiguration(configuration);
        }

        #endregion
    }
}
