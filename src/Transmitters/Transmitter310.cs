/*
 * Models a resistance-input transmitter whose default constructor lists every supported RTD,
 * resistance and internal-temperature sensor type and sets the feature flags; the two other
 * constructors chain to it and then load a stored configuration, one from a Bluetooth device-info
 * and configuration string pair and one from an NFC configuration object. The catalogue is grouped
 * by sensor family, each family repeated in 2-, 3- and 4-wire variants that differ in their wiring
 * picture, filter table and which resistance settings are editable. No default sensor type, filter
 * level or connection types are assigned here, so those stay as the base constructor leaves them.
 */
namespace MineTra.Transmitters
{
    public class Transmitter310 : TransmitterBase
    {
        public Transmitter310()
            : this(null)
        {
        }

        /// <summary>
        /// Builds the full default state; both loading constructors chain here first so loaded
        /// values overwrite these defaults.
        /// </summary>
        public Transmitter310(DeviceMetadata transmitterMetadata)
            : base(transmitterMetadata)
        {
            // Allowed cold junction types are defined here, but no entry below is assigned them.
            var coldJunctionTemperatureTypes = new ColdJunctionTemperatureType[]
            {
                ColdJunctionTemperatureType.Internal,
                ColdJunctionTemperatureType.Fixed
            };

            // Temperature bounds are Celsius written as offsets plus 273.15, larger first, so Pt
            // 100 spans 1123.15 K down to 73.15 K; resistance entries give ohm bounds directly.
            SensorTypes = new[]
            {
                // Pt100
                new SensorType("RTD", "Pt 100 (a=0.003850)", 12, 2, 12, 102, SensorUnit.Kelvin, 850 + 273.15, -200 + 273.15, 10, m_RtdTwoAndThreeWireFilterLevels, m_RtdTwoAndThreeWireDefaultFilterLevelIndex) { IsWireResistanceConfigurable = true, NormalWiringPicture = "CR330_RTD_2W" },
                new SensorType("RTD", "Pt 100 (a=0.003850)", 13, 3, 12, 102, SensorUnit.Kelvin, 850 + 273.15, -200 + 273.15, 10, m_RtdTwoAndThreeWireFilterLevels, m_RtdTwoAndThreeWireDefaultFilterLevelIndex) { NormalWiringPicture = "CR330_RTD_3W" },
                new SensorType("RTD", "Pt 100 (a=0.003850)", 14, 4, 12, 102, SensorUnit.Kelvin, 850 + 273.15, -200 + 273.15, 10, m_RtdFourWireFilterLevels, m_RtdFourWireDefaultFilterLevelIndex) { NormalWiringPicture = "CR330_RTD_4W" },
                
                // Pt100 (US)
                new SensorType("RTD", "Pt 100 (a=0.003916)", 22, 2, 22, 108, SensorUnit.Kelvin, 850 + 273.15, -200 + 273.15, 10, m_RtdTwoAndThreeWireFilterLevels, m_RtdTwoAndThreeWireDefaultFilterLevelIndex) { IsWireResistanceConfigurable = true, NormalWiringPicture = "CR330_RTD_2W" },
                new SensorType("RTD", "Pt 100 (a=0.003916)", 23, 3, 22, 108, SensorUnit.Kelvin, 850 + 273.15, -200 + 273.15, 10, m_RtdTwoAndThreeWireFilterLevels, m_RtdTwoAndThreeWireDefaultFilterLevelIndex) { NormalWiringPicture = "CR330_RTD_3W" },
                new SensorType("RTD", "Pt 100 (a=0.003916)", 24, 4, 22, 108, SensorUnit.Kelvin, 850 + 273.15, -200 + 273.15, 10, m_RtdFourWireFilterLevels, m_RtdFourWireDefaultFilterLevelIndex) { NormalWiringPicture = "CR330_RTD_4W" },
                
                // Ni 120
                new SensorType("RTD", "Ni 120 (a=0.006720)", 32, 2, 63, 120, SensorUnit.Kelvin, 250 + 273.15, -60 + 273.15, 10, m_RtdTwoAndThreeWireFilterLevels, m_RtdTwoAndThreeWireDefaultFilterLevelIndex) { IsWireResistanceConfigurable = true, NormalWiringPicture = "CR330_RTD_2W" },
                new SensorType("RTD", "Ni 120 (a=0.006720)", 33, 3, 63, 120, SensorUnit.Kelvin, 250 + 273.15, -60 + 273.15, 10, m_RtdTwoAndThreeWireFilterLevels, m_RtdTwoAndThreeWireDefaultFilterLevelIndex) { NormalWiringPicture = "CR330_RTD_3W" },
                new SensorType("RTD", "Ni 120 (a=0.006720)", 34, 4, 63, 120, SensorUnit.Kelvin, 250 + 273.15, -60 + 273.15, 10, m_RtdFourWireFilterLevels, m_RtdFourWireDefaultFilterLevelIndex) { NormalWiringPicture = "CR330_RTD_4W" },

                // Ni 100 (a=0.006180)
                new SensorType("RTD", "Ni 100 (a=0.006180)", 42, 2, 72, 123, SensorUnit.Kelvin, 250 + 273.15, -60 + 273.15, 10, m_RtdTwoAndThreeWireFilterLevels, m_RtdTwoAndThreeWireDefaultFilterLevelIndex) { IsWireResistanceConfigurable = true, NormalWiringPicture = "CR330_RTD_2W" },
                new SensorType("RTD", "Ni 100 (a=0.006180)", 43, 3, 72, 123, SensorUnit.Kelvin, 250 + 273.15, -60 + 273.15, 10, m_RtdTwoAndThreeWireFilterLevels, m_RtdTwoAndThreeWireDefaultFilterLevelIndex) { NormalWiringPicture = "CR330_RTD_3W" },
                new SensorType("RTD", "Ni 100 (a=0.006180)", 44, 4, 72, 123, SensorUnit.Kelvin, 250 + 273.15, -60 + 273.15, 10, m_RtdFourWireFilterLevels, m_RtdFourWireDefaultFilterLevelIndex) { NormalWiringPicture = "CR330_RTD_4W" },

                // Ni 1000
                new SensorType("RTD", "Ni 1000 (a=0.006180)", 52, 2, 74, 125, SensorUnit.Kelvin, 180 + 273.15, -50 + 273.15, 10, m_RtdTwoAndThreeWireFilterLevels, m_RtdTwoAndThreeWireDefaultFilterLevelIndex) { IsWireResistanceConfigurable = true, NormalWiringPicture = "CR330_RTD_2W" },
                new SensorType("RTD", "Ni 1000 (a=0.006180)", 53, 3, 74, 125, SensorUnit.Kelvin, 180 + 273.15, -50 + 273.15, 10, m_RtdTwoAndThreeWireFilterLevels, m_RtdTwoAndThreeWireDefaultFilterLevelIndex) { NormalWiringPicture = "CR330_RTD_3W" },
                new SensorType("RTD", "Ni 1000 (a=0.006180)", 54, 4, 74, 125, SensorUnit.Kelvin, 180 + 273.15, -50 + 273.15, 10, m_RtdFourWireFilterLevels, m_RtdFourWireDefaultFilterLevelIndex) { NormalWiringPicture = "CR330_RTD_4W" },

                // PT X
                new SensorType("RTD", "Pt X (a=0.003850)", 62, 2, 240, 240, SensorUnit.Kelvin, 850 + 273.15, -200 + 273.15, 10, m_RtdTwoAndThreeWireFilterLevels, m_RtdTwoAndThreeWireDefaultFilterLevelIndex) { IsWireResistanceConfigurable = true, IsPtXResistanceConfigurable = true, NormalWiringPicture = "CR330_RTD_2W" },
                new SensorType("RTD", "Pt X (a=0.003850)", 63, 3, 240, 240, SensorUnit.Kelvin, 850 + 273.15, -200 + 273.15, 10, m_RtdTwoAndThreeWireFilterLevels, m_RtdTwoAndThreeWireDefaultFilterLevelIndex) { IsPtXResistanceConfigurable = true, NormalWiringPicture = "CR330_RTD_3W" },
                new SensorType("RTD", "Pt X (a=0.003850)", 64, 4, 240, 240, SensorUnit.Kelvin, 850 + 273.15, -200 + 273.15, 10, m_RtdFourWireFilterLevels, m_RtdFourWireDefaultFilterLevelIndex) { IsPtXResistanceConfigurable = true, NormalWiringPicture = "CR330_RTD_4W" },

                // Resistance sensors in 2-, 3- and 4-wire versions
                new SensorType("Other", "Resistance, 0-2kΩ", 2, 2, 1, 245, SensorUnit.Ohm, 2000, 0, 10, m_RtdTwoAndThreeWireFilterLevels, m_RtdTwoAndThreeWireDefaultFilterLevelIndex) { IsWireResistanceConfigurable = true, NormalWiringPicture = "CR330_RES_2W" },
                new SensorType("Other", "Resistance, 0-4kΩ", 3, 3, 1, 245, SensorUnit.Ohm, 4000, 0, 10, m_RtdTwoAndThreeWireFilterLevels, m_RtdTwoAndThreeWireDefaultFilterLevelIndex) { NormalWiringPicture = "CR330_RES_3W" },
                new SensorType("Other", "Resistance, 0-4kΩ", 4, 4, 1, 245, SensorUnit.Ohm, 4000, 0, 10, m_RtdFourWireFilterLevels, m_RtdFourWireDefaultFilterLevelIndex) { NormalWiringPicture = "CR330_RES_4W" },
                new SensorType("Other", "Resistance, 0-10kΩ", 202, 2, 244, 245, SensorUnit.Ohm, 10000, 0, 10, m_RtdTwoAndThreeWireFilterLevels, m_RtdTwoAndThreeWireDefaultFilterLevelIndex) { IsWireResistanceConfigurable = true, NormalWiringPicture = "CR330_RES_2W" },
                new SensorType("Other", "Resistance, 0-10kΩ", 203, 3, 244, 245, SensorUnit.Ohm, 10000, 0, 10, m_RtdTwoAndThreeWireFilterLevels, m_RtdTwoAndThreeWireDefaultFilterLevelIndex) { NormalWiringPicture = "CR330_RES_3W" },
                new SensorType("Other", "Resistance, 0-10kΩ", 204, 4, 244, 245, SensorUnit.Ohm, 10000, 0, 10, m_RtdFourWireFilterLevels, m_RtdFourWireDefaultFilterLevelIndex) { NormalWiringPicture = "CR330_RES_4W" },
                
                // Internal Temperature Sensor
                new SensorType("Other", "Internal Temperature Sensor", 209, 2, 246, 0, SensorUnit.Kelvin, 85 + 273.15, -40 + 273.15, 1, m_RtdFourWireFilterLevels, m_RtdFourWireDefaultFilterLevelIndex)
            };

            // Error correction and a configurable current loop value are the only features
            // switched on for this model.
            IsErrorCorrectionSupported = true;
            IsLoopVoltageSupported = false;
            IsHartSupported = false;
            IsCurrentLoopValueConfigurable = true;
            IsLoopVoltageSupported = false;
            IsAmbientTemperatureSupported = false;
            IsOperationHoursSupported = false;
        }

        /// <summary>
        /// Device info is loaded before the configuration string, and both overwrite defaults from
        /// the chained constructor.
        /// </summary>
        public Transmitter310(string deviceInfo, string configuration, DeviceMetadata transmitterMetadata)
            : this(transmitterMetadata)
        {
            InitializeDeviceInfo(deviceInfo);
            InitializeBluetoothConfiguration(configuration);
        }

        public Transmitter310(INfcDeviceConfiguration configuration, DeviceMetadata transmitterMetadata)
            : this(transmitterMetadata)
        {
            // Unlike the Bluetooth path, only the configuration object is read here; no device
            // info string is involved.
            InitializeNfcConfiguration(configuration);
        }
    }
}
