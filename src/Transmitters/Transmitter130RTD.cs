/*
 * Models a transmitter for RTD sensors that is reached only over NFC, with a table of six sensor
 * entries: Pt 100 and Pt 1000, each in 2-, 3- and 4-wire form. Constructors chain: the metadata
 * constructor builds the sensor table and defaults, the NFC constructor then loads a device
 * configuration and forces fixed values, and the Bluetooth constructor always throws.
 * GetNfcConfigurationForWrite turns the current properties into an NfcTransmitterConfiguration
 * with merge flags set, and GetConfigurationProtocol builds a labelled summary of the settings.
 */
using System.Collections.Generic;
using System.Linq;
using MineTra.Transmitters.Nfc;
using MineTra.Utilities;


namespace MineTra.Transmitters
{
    public class Transmitter130RTD
        : TransmitterBase
    {
        /// <summary>
        /// Both filter level tables currently hold the same twelve values, and both default indexes
        /// are 1. Each SensorType entry receives one table and its index.
        /// </summary>
        protected static readonly double[] m_APQ130RtdFourWireFilterLevels = { 0.4, 0.9, 1.1, 1.7, 2.2, 3.3, 4.3, 6.6, 8.5, 13, 17, 26 };
        protected static readonly int m_APQ130RtdFourWireDefaultFilterLevelIndex = 1;
        protected static readonly double[] m_APQ130RtdTwoAndThreeWireFilterLevels = { 0.4, 0.9, 1.1, 1.7, 2.2, 3.3, 4.3, 6.6, 8.5, 13, 17, 26 };
        protected static readonly int m_APQ130RtdTwoAndThreeWireDefaultFilterLevelIndex = 1;

        public Transmitter130RTD() : this(null)
        {
        }

        public Transmitter130RTD(DeviceMetadata transmitterMetadata)
            : base(transmitterMetadata)
        {
            // Entries are found by matching their Type code against SensorType. Only the two
            // 2-wire entries set IsWireResistanceConfigurable.
            SensorTypes = new[]
            {
                new SensorType("RTD", "Pt 100 (a=0.003850)", 12, 2, 12, 102, SensorUnit.Kelvin, 1123.15, 73.15, 20.0, m_APQ130RtdTwoAndThreeWireFilterLevels, m_APQ130RtdTwoAndThreeWireDefaultFilterLevelIndex) { IsWireResistanceConfigurable = true, NormalWiringPicture = "CR130_RTD_2W" },
                new SensorType("RTD", "Pt 100 (a=0.003850)", 13, 3, 12, 102, SensorUnit.Kelvin, 1123.15, 73.15, 20.0, m_APQ130RtdTwoAndThreeWireFilterLevels, m_APQ130RtdTwoAndThreeWireDefaultFilterLevelIndex) { NormalWiringPicture = "CR330_RTD_3W" },
                new SensorType("RTD", "Pt 100 (a=0.003850)", 14, 4, 12, 102, SensorUnit.Kelvin, 1123.15, 73.15, 20.0, m_APQ130RtdFourWireFilterLevels, m_APQ130RtdFourWireDefaultFilterLevelIndex) { NormalWiringPicture = "CR330_RTD_4W" },

                new SensorType("RTD", "Pt 1000 (a=0.003850)", 62, 2, 240, 240, SensorUnit.Kelvin, 1123.15, 73.15, 20.0, m_APQ130RtdTwoAndThreeWireFilterLevels, m_APQ130RtdTwoAndThreeWireDefaultFilterLevelIndex) { IsWireResistanceConfigurable = true, NormalWiringPicture = "CR130_RTD_2W" },
                new SensorType("RTD", "Pt 1000 (a=0.003850)", 63, 3, 240, 240, SensorUnit.Kelvin, 1123.15, 73.15, 20.0, m_APQ130RtdTwoAndThreeWireFilterLevels, m_APQ130RtdTwoAndThreeWireDefaultFilterLevelIndex) { NormalWiringPicture = "CR330_RTD_3W" },
                new SensorType("RTD", "Pt 1000 (a=0.003850)", 64, 4, 240, 240, SensorUnit.Kelvin, 1123.15, 73.15, 20.0, m_APQ130RtdFourWireFilterLevels, m_APQ130RtdFourWireDefaultFilterLevelIndex) { NormalWiringPicture = "CR330_RTD_4W" }
            };
            // Goes through the base setter: m_SensorType is still 0 and FilterLevels is null, so
            // it uses index 0, finds the entry with code 13 and sets FilterLevels and FilterLevel
            // from it. The next line then replaces that FilterLevel with the entry's
            // DefaultFilterLevel.
            SensorType = 13;
            FilterLevel = SensorTypes.First(sensorType => sensorType.Type == SensorType).DefaultFilterLevel;
            FilterLevels = SensorTypes.First(sensorType => sensorType.Type == SensorType).FilterLevels;
            // Replaces the base default of 10.
            PtXResistance = 1000;
            IsAmbientTemperatureSupported = false;
            IsOperationHoursSupported = false;
            IsErrorCorrectionSupported = false;
            IsLoopVoltageSupported = false;
            IsHartSupported = false;
            IsCurrentLoopValueConfigurable = false;
            // bluetooth communication isn't possible for this reason disable
            // bluetooth connection support
            SupportedConnectionTypes = new[] { ConnectionType.Nfc };
        }

        /// <summary>
        /// The metadata constructor runs first, then the throw means no instance is ever returned
        /// from this path.
        /// </summary>
        public Transmitter130RTD(string deviceInfo,
            string configuration, DeviceMetadata transmitterMetadata)
            : this(transmitterMetadata)
        {
            //bluetooth communication isn't possible for this reason throw error
            throw new System.Exception("Not possible to read via Bluetooth");            
        }

        public Transmitter130RTD(INfcDeviceConfiguration configuration, DeviceMetadata transmitterMetadata)
            : this(transmitterMetadata)
        {
            // InitializeNfcConfiguration fills the properties first; the fixed values below must
            // come after it so they override whatever it read.
            InitializeNfcConfiguration(configuration);
            // The pt resistance cannot be read via Nfc and should be set to fixed 1000 ohm
            PtXResistance = 1000;

            // The wire resistance cannot be read via Nfc and is not configurable. Although
            // it is saved in flash, it is write protected and has been never in use.
            if (WireResistance > 100)
                WireResistance = 0;
        }

        /// <summary>
        /// Header and user data are written from the current properties into a fresh configuration.
        /// Because updateSpikeFilter is true, UpdateFromTransmitter pushes the spike settings below
        /// onto the device's copy. updateErrorCorrection takes IsErrorCorrectionSupported, which is
        /// false for this type, so the device keeps its own error correction values on merge.
        /// </summary>
        public override INfcDeviceConfiguration GetNfcConfigurationForWrite()
        {
            var deviceConfig = new NfcTransmitterConfiguration();
            WriteNfcConfigurationHeader(deviceConfig);
            WriteNfcConfigurationUser(deviceConfig);
            deviceConfig.updateSpikeFilter = true;
            deviceConfig.updateErrorCorrection = IsErrorCorrectionSupported;
            // use the same or at least a similar logic for the spike filter level 
            // as for the bluetooth device. If the spike filter index is zero (which is 
            // the default value), then the spikefilter is turned off. Otherwise
            // the spike filter is set to 2000 ms.
            deviceConfig.User.IsSpikeFilterEnabled = deviceConfig.User.FilterLevelIndex > 0;
            deviceConfig.User.SpikeFilter = 2000;
            return deviceConfig;
        }

        /// <summary>
        /// Metadata.Name is read directly, so this needs an instance built with metadata; the
        /// parameterless constructor passes null.
        /// </summary>
        public override ConfigurationProtocol GetConfigurationProtocol()
        {
            var items = new List<ConfigurationProtocolField>();
            items.Add(new ConfigurationProtocolField("Transmitter", Metadata.Name));
            items.Add(new ConfigurationProtocolField("Tag", Tag));
            items.Add(new ConfigurationProtocolField("Descriptor", Descriptor));
            items.Add(new ConfigurationProtocolField("Message", Message));

            // The current SensorType must match a table entry, because sensor is used without a
            // null check.
            var sensor = SensorTypes.FirstOrDefault(sensorType => sensorType.Type == SensorType);
            items.Add(new ConfigurationProtocolField("Sensors", sensor.Name));
            // Stored Kelvin ranges are converted to the display Unit and formatted with one
            // decimal place; N1 uses the current culture's separators.
            items.Add(new ConfigurationProtocolField("Lower range value",
                string.Format("{0:N1} {1}", sensor.ConvertToUnit(RangeLower, Unit), sensor.UnitDisplayName(Unit))));
            items.Add(new ConfigurationProtocolField("Upper range value",
                string.Format("{0:N1} {1}", sensor.ConvertToUnit(RangeUpper, Unit), sensor.UnitDisplayName(Unit))));
            items.Add(new ConfigurationProtocolField("Connection", string.Format("{0} wire", sensor.Wires)));
            // Labels only: the text depends on SensorBreak and SensorShortCircuit, not on
            // SensorBreakValue.
            items.Add(new ConfigurationProtocolField("Sensor break", SensorBreak == ErrorIndication.UpScale ? "Up scale (>= 21 mA)" : "Down scale (<= 3,6 mA)"));
            items.Add(new ConfigurationProtocolField("Sensor short", SensorShortCircuit == ErrorIndication.UpScale ? "Up scale (>= 21 mA)" : "Down scale (<= 3,6 mA)"));

            items.Add(new ConfigurationProtocolField("Serial number", SerialNumber));
            items.Add(new ConfigurationProtocolField("Configuration Counter", string.Format("{0}", ConfigurationCounter)));
            items.Add(new ConfigurationProtocolField("Signature", UserSign));
            items.Add(new ConfigurationProtocolField("Configuration Date", ConfigurationDate));
            // The protocol is stamped with the local date in yyyy-MM-dd, while ConfigurationDate
            // holds the UTC date in DateFormat.
            return new ConfigurationProtocol("Protocol", System.DateTime.Now.ToString("yyyy-MM-dd"), items.ToArray());
        }
    }
}
