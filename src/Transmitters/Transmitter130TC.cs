/*
 * Models one NFC-only thermocouple transmitter: the default constructor fills the catalogue of
 * thermocouple sensor types and picks a starting sensor and filter, the NFC constructor loads a
 * stored configuration on top of those defaults, and the two overrides turn the current state back
 * into an NFC write payload or a printable protocol. Because the catalogue-building constructor
 * runs first in every path, loaded values always overwrite defaults rather than the other way
 * round. The Bluetooth constructor runs that same setup and then throws, so this model can only be
 * created empty or from NFC.
 */
using MineTra.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MineTra.Transmitters
{
    public class Transmitter130TC : TransmitterBase
    {
        /// <summary>
        /// Filter level table shared by every thermocouple entry below, so all eight sensor types
        /// offer the same twelve choices.
        /// </summary>
        protected static readonly double[] m_TcFilterLevels = new double[] { 0.4, 0.9, 1.1, 1.7, 2.2, 3.3, 4.3, 6.6, 8.5, 13, 17, 26 };
        /// <summary>
        /// Index into m_TcFilterLevels, so 1 selects 0.9 as each entry's default.
        /// </summary>
        protected static readonly int m_TcDefaultFilterLevelIndex = 1;

        public Transmitter130TC()
            : this(null)
        {
        }

        /// <summary>
        /// Builds the complete default state; every other constructor chains here before applying
        /// its own data.
        /// </summary>
        public Transmitter130TC(DeviceMetadata transmitterMetadata)
            : base(transmitterMetadata)
        {
            // One array instance is shared by all entries, so each thermocouple offers exactly
            // internal or fixed cold junction compensation.
            var coldJunctionTemperatureTypes = new ColdJunctionTemperatureType[]
            {
                ColdJunctionTemperatureType.Internal,
                ColdJunctionTemperatureType.Fixed
            };

            // Every entry is a thermocouple with a configurable cold junction and the same wiring
            // picture; the two Kelvin bounds are listed larger first, e.g. 1573.15 K and 3.15 K
            // for type K.
            SensorTypes = new[]
            {
                new SensorType("Thermocouple", "T/C type B", 131, 2, 131, 128, SensorUnit.Kelvin, 2093.15, 273.15, 700, m_TcFilterLevels, m_TcDefaultFilterLevelIndex) { IsColdJunctionTemperatureConfigurable = true, NormalWiringPicture = "CR330_TC", ColdJunctionTemperatureTypes = coldJunctionTemperatureTypes },

                new SensorType("Thermocouple", "T/C type E", 134, 2, 134, 131, SensorUnit.Kelvin, 1273.15, 3.15, 50, m_TcFilterLevels, m_TcDefaultFilterLevelIndex) { IsColdJunctionTemperatureConfigurable = true, NormalWiringPicture = "CR330_TC", ColdJunctionTemperatureTypes = coldJunctionTemperatureTypes },
                new SensorType("Thermocouple", "T/C type J", 136, 2, 136, 133, SensorUnit.Kelvin, 1473.15, 63.15, 50, m_TcFilterLevels, m_TcDefaultFilterLevelIndex) { IsColdJunctionTemperatureConfigurable = true, NormalWiringPicture = "CR330_TC", ColdJunctionTemperatureTypes = coldJunctionTemperatureTypes },
                new SensorType("Thermocouple", "T/C type K", 137, 2, 137, 134, SensorUnit.Kelvin, 1573.15, 3.15, 50, m_TcFilterLevels, m_TcDefaultFilterLevelIndex) { IsColdJunctionTemperatureConfigurable = true, NormalWiringPicture = "CR330_TC", ColdJunctionTemperatureTypes = coldJunctionTemperatureTypes },
                new SensorType("Thermocouple", "T/C type N", 138, 2, 138, 135, SensorUnit.Kelvin, 1573.15, 3.15, 100, m_TcFilterLevels, m_TcDefaultFilterLevelIndex) { IsColdJunctionTemperatureConfigurable = true, NormalWiringPicture = "CR330_TC", ColdJunctionTemperatureTypes = coldJunctionTemperatureTypes },

                new SensorType("Thermocouple", "T/C type R", 139, 2, 139, 136, SensorUnit.Kelvin, 2023.15, 223.15, 300, m_TcFilterLevels, m_TcDefaultFilterLevelIndex) { IsColdJunctionTemperatureConfigurable = true, NormalWiringPicture = "CR330_TC", ColdJunctionTemperatureTypes = coldJunctionTemperatureTypes },
                new SensorType("Thermocouple", "T/C type S", 140, 2, 140, 137, SensorUnit.Kelvin, 2023.15, 223.15, 200, m_TcFilterLevels, m_TcDefaultFilterLevelIndex) { IsColdJunctionTemperatureConfigurable = true, NormalWiringPicture = "CR330_TC", ColdJunctionTemperatureTypes = coldJunctionTemperatureTypes },
                new SensorType("Thermocouple", "T/C type T", 141, 2, 141, 138, SensorUnit.Kelvin, 673.15, 3.15, 50, m_TcFilterLevels, m_TcDefaultFilterLevelIndex) { IsColdJunctionTemperatureConfigurable = true, NormalWiringPicture = "CR330_TC", ColdJunctionTemperatureTypes = coldJunctionTemperatureTypes },
            };
            // Selects the type K entry as the starting sensor.
            SensorType = 137;
            // First throws if no entry matches SensorType, so the default sensor must stay in the
            // array above.
            FilterLevel = SensorTypes.First(sensorType => sensorType.Type == SensorType).DefaultFilterLevel;
            FilterLevels = SensorTypes.First(sensorType => sensorType.Type == SensorType).FilterLevels;

            // Assigned even though no thermocouple entry marks PtX resistance as configurable.
            PtXResistance = 1000;

            IsAmbientTemperatureSupported = false;
            IsOperationHoursSupported = false;
            IsErrorCorrectionSupported = false;
            IsLoopVoltageSupported = false;
            IsHartSupported = false;
            IsCurrentLoopValueConfigurable = false;

            // NFC is the only connection type this model offers.
            SupportedConnectionTypes = new ConnectionType[] { ConnectionType.Nfc };
        }

        public Transmitter130TC(string deviceInfo, string configuration, DeviceMetadata transmitterMetadata)
            : this(transmitterMetadata)
        {
            // The base and default constructors have already run when this throws, so the
            // Bluetooth path always fails after full setup.
            throw new Exception("Not possible to read via Bluetooth");
        }

        public Transmitter130TC(INfcDeviceConfiguration configuration, DeviceMetadata transmitterMetadata)
            : this(transmitterMetadata)
        {
            // Loads the stored configuration over the defaults set by the chained constructor.
            InitializeNfcConfiguration(configuration);

            // Runs after loading, so the value is 1000 whatever the loaded configuration held.
            PtXResistance = 1000;

            // Example: a stored 150 becomes 0, while 80 or exactly 100 is kept.
            if (WireResistance > 100)
            {
                // Cannot be over 100. If under 100 then let it be
                WireResistance = 0;
            }
        }

        /// <summary>
        /// Builds a fresh payload from the current properties, writing the header before the user
        /// section, then adjusts the spike filter fields of the user section just written.
        /// </summary>
        public override INfcDeviceConfiguration GetNfcConfigurationForWrite()
        {
            var nfcConfiguration = new NfcTransmitterConfiguration();
            WriteNfcConfigurationHeader(nfcConfiguration);
            WriteNfcConfigurationUser(nfcConfiguration);
            // Only the HW filter/spike filter should be burned to the transmitter, not the filter
            nfcConfiguration.updateSpikeFilter = true;
            // Always false for this model, since the constructor clears
            // IsErrorCorrectionSupported.
            nfcConfiguration.updateErrorCorrection = IsErrorCorrectionSupported;

            // The spike filter is on only when a filter level other than the first is chosen;
            // index 0 turns it off.
            nfcConfiguration.User.IsSpikeFilterEnabled = nfcConfiguration.User.FilterLevelIndex > 0;
            nfcConfiguration.User.SpikeFilter = 2000;
            return nfcConfiguration;
        }

        /// <summary>
        /// Collects label and value pairs in print order and wraps them in a protocol stamped with
        /// today's local date.
        /// </summary>
        public override ConfigurationProtocol GetConfigurationProtocol()
        {
            var fields = new List<ConfigurationProtocolField>();
            fields.Add(new ConfigurationProtocolField("Transmitter", Metadata.Name));
            fields.Add(new ConfigurationProtocolField("Tag", Tag));
            fields.Add(new ConfigurationProtocolField("Descriptor", Descriptor));
            fields.Add(new ConfigurationProtocolField("Message", Message));

            // If SensorType matches no entry this yields null and reading its Name on the next
            // line throws.
            SensorType sensorType = SensorTypes.FirstOrDefault(st => st.Type == SensorType);

            fields.Add(new ConfigurationProtocolField("Sensors", sensorType.Name));
            // The stored range is converted into the selected display unit and printed with one
            // decimal plus the unit name.
            fields.Add(new ConfigurationProtocolField("Lower range value", string.Format("{0:N1} {1}", sensorType.ConvertToUnit(RangeLower, Unit), sensorType.UnitDisplayName(Unit))));
            fields.Add(new ConfigurationProtocolField("Upper range value", string.Format("{0:N1} {1}", sensorType.ConvertToUnit(RangeUpper, Unit), sensorType.UnitDisplayName(Unit))));
            fields.Add(new ConfigurationProtocolField("Connection", string.Format("{0} wire", sensorType.Wires)));
            // Only UpScale prints the up scale text; every other value is reported as down scale.
            fields.Add(new ConfigurationProtocolField(
                "Sensor break",
                SensorBreak == ErrorIndication.UpScale
                    ? "Up scale (>= 21 mA)"
                    : "Down scale (<= 3,6 mA)"));
            fields.Add(new ConfigurationProtocolField(
                "Sensor short",
                SensorShortCircuit == ErrorIndication.UpScale
                    ? "Up scale (>= 21 mA)"
                    : "Down scale (<= 3,6 mA)"));
            fields.Add(new ConfigurationProtocolField("Serial number", SerialNumber));
            fields.Add(new ConfigurationProtocolField("Configuration Counter", string.Format("{0}", ConfigurationCounter)));
            fields.Add(new ConfigurationProtocolField("Signature", UserSign));
            fields.Add(new ConfigurationProtocolField("Configuration Date", ConfigurationDate));

            return new ConfigurationProtocol("Protocol", DateTime.Now.ToString("yyyy-MM-dd"), fields.ToArray());
        }
    }
}
