/*
 * Models one family of temperature transmitter and moves its configuration between the object's
 * properties and two transfer forms. One form is a separator-joined text record sent over
 * Bluetooth; the other is an NfcTransmitterConfiguration made of header, factory and user blocks.
 * The constructor fixes the catalogue of selectable sensor types and their filter-level tables,
 * and later calls look entries up in that catalogue by their type code. The outgoing Bluetooth
 * record uses the same field layout as the incoming one from index 16 on, so the two methods must
 * change together. NFC reads go header, then factory, then user, while NFC writes fill only the
 * header and user blocks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MineTra.Data;
using MineTra.Utilities;

namespace MineTra.Transmitters
{
    /// <summary>
    /// Supplies the sensor catalogue, the capability flags and the Bluetooth and NFC conversions
    /// shared by this transmitter family; a few settings that the base type does not hold are kept
    /// here as read-only properties.
    /// </summary>
    public class TransmitterBase : Transmitter
    {
        /// <summary>
        /// Filter levels for entries whose wiring picture ends in "_4W", and also for the
        /// potentiometer, voltage, internal-sensor, "None" and "Special" entries. Each of the three
        /// tables has 17 values, and the Bluetooth and NFC forms carry a position in such a table
        /// rather than the value itself.
        /// </summary>
        protected static readonly double[] m_RtdFourWireFilterLevels =
        {
            0.68, 1.5, 1.9, 3.1, 4, 6.1, 8, 12, 16, 25, 33, 50, 65, 100, 130, 201, 261
        };

        /// <summary>
        /// Position 2 of the four-wire table, which is 1.9.
        /// </summary>
        protected static readonly int m_RtdFourWireDefaultFilterLevelIndex = 2;

        /// <summary>
        /// Filter levels for the two- and three-wire resistance-based entries and for the Callendar
        /// Van Dusen entries. Each value lies below the four-wire value at the same position.
        /// </summary>
        protected static readonly double[] m_RtdTwoAndThreeWireFilterLevels =
        {
            0.17, 0.54, 0.70, 1.1, 1.4, 2.2, 2.8, 4.3, 5.6, 8.7, 11, 17, 23, 35, 45, 70, 90
        };

        /// <summary>
        /// Position 4 of the two/three-wire table, which is 1.4.
        /// </summary>
        protected static readonly int m_RtdTwoAndThreeWireDefaultFilterLevelIndex = 4;

        /// <summary>
        /// Filter levels used by every thermocouple entry and by the "Lin_table, TC" entry.
        /// </summary>
        protected static readonly double[] m_TcFilterLevels =
        {
            0.24, 1.3, 1.6, 2.6, 3.3, 5.2, 6.8, 10, 14, 21, 27, 42, 54, 83, 109, 166, 217
        };

        /// <summary>
        /// Position 2 of the thermocouple table, which is 1.6.
        /// </summary>
        protected static readonly int m_TcDefaultFilterLevelIndex = 2;

        /// <summary>
        /// Builds the transmitter without device metadata by passing null to the metadata
        /// constructor.
        /// </summary>
        public TransmitterBase()
            : this(null)
        {
        }

        /// <summary>
        /// Fills the sensor catalogue, selects a default sensor type and its default filter level,
        /// and sets the capability flags and allowed connection types. SensorTypes must be assigned
        /// before SensorType and FilterLevel, because the filter lookup searches this array.
        /// </summary>
        public TransmitterBase(DeviceMetadata transmitterMetadata)
            : base(transmitterMetadata)
        {
            // Most resistance-based sensors appear as a triple with the same name: a "_2W" entry,
            // a "_3W" entry using the two/three-wire filter table, and a "_4W" entry using the
            // four-wire table. Temperature limits are given in kelvin as Celsius plus 273.15, so
            // 850 + 273.15 gives an upper limit of 1123.15. The third constructor argument is the
            // code that SensorType is matched against.
            SensorTypes = new[]
            {
                // RC measure point
                new SensorType("RTD", "Pt 100 (a=0.003850)", 0x0C, 2, 0x0C, 0x66, SensorUnit.Kelvin, 850 + 273.15,
                    -200 + 273.15, 10, m_RtdTwoAndThreeWireFilterLevels, m_RtdTwoAndThreeWireDefaultFilterLevelIndex)
                {
                    // Only the "_2W" entries enable the wire-resistance setting; the matching
                    // three- and four-wire entries leave it at its default.
                    IsWireResistanceConfigurable = true,
                    NormalWiringPicture = "CR330_RTD_2W"
                },
                new SensorType("RTD", "Pt 100 (a=0.003850)", 0x0D, 3, 0x0C, 0x66, SensorUnit.Kelvin, 850 + 273.15,
                    -200 + 273.15, 10, m_RtdTwoAndThreeWireFilterLevels, m_RtdTwoAndThreeWireDefaultFilterLevelIndex)
                {
                    NormalWiringPicture = "CR330_RTD_3W"
                },
                new SensorType("RTD", "Pt 100 (a=0.003850)", 0x0E, 4, 0x0C, 0x66, SensorUnit.Kelvin, 850 + 273.15,
                    -200 + 273.15, 10, m_RtdFourWireFilterLevels, m_RtdFourWireDefaultFilterLevelIndex)
                {
                    NormalWiringPicture = "CR330_RTD_4W"
                },

                // RC EN 60751
                new SensorType("RTD", "Pt 100 (a=0.003916)", 0x16, 2, 0x16, 0x6c, SensorUnit.Kelvin, 850 + 273.15,
                    -200 + 273.15, 10, m_RtdTwoAndThreeWireFilterLevels, m_RtdTwoAndThreeWireDefaultFilterLevelIndex)
                {
                    IsWireResistanceConfigurable = true,
                    NormalWiringPicture = "CR330_RTD_2W"
                },
                new SensorType("RTD", "Pt 100 (a=0.003916)", 0x17, 3, 0x16, 0x6c, SensorUnit.Kelvin, 850 + 273.15,
                    -200 + 273.15, 10, m_RtdTwoAndThreeWireFilterLevels, m_RtdTwoAndThreeWireDefaultFilterLevelIndex)
                {
                    NormalWiringPicture = "CR330_RTD_3W"
                },
                new SensorType("RTD", "Pt 100 (a=0.003916)", 0x18, 4, 0x16, 0x6c, SensorUnit.Kelvin, 850 + 273.15,
                    -200 + 273.15, 10, m_RtdFourWireFilterLevels, m_RtdFourWireDefaultFilterLevelIndex)
                {
                    NormalWiringPicture = "CR330_RTD_4W"
                },

                // RC Ni 120 (a=0.006720)
                new SensorType("RTD", "Ni 120 (a=0.006720)", 0x20, 2, 0x3F, 0x78, SensorUnit.Kelvin, 250 + 273.15,
                    -60 + 273.15, 10, m_RtdTwoAndThreeWireFilterLevels, m_RtdTwoAndThreeWireDefaultFilterLevelIndex)
                {
                    IsWireResistanceConfigurable = true,
                    NormalWiringPicture = "CR330_RTD_2W"
                },
                new SensorType("RTD", "Ni 120 (a=0.006720)", 0x21, 3, 0x3F, 0x78, SensorUnit.Kelvin, 250 + 273.15,
                    -60 + 273.15, 10, m_RtdTwoAndThreeWireFilterLevels, m_RtdTwoAndThreeWireDefaultFilterLevelIndex)
                {
                    NormalWiringPicture = "CR330_RTD_3W"
                },
                new SensorType("RTD", "Ni 120 (a=0.006720)", 0x22, 4, 0x3F, 0x78, SensorUnit.Kelvin, 250 + 273.15,
                    -60 + 273.15, 10, m_RtdFourWireFilterLevels, m_RtdFourWireDefaultFilterLevelIndex)
                {
                    NormalWiringPicture = "CR330_RTD_4W"
                },

                // RC Ni 100 (a=0.006180)
                new SensorType("RTD", "Ni 100 (a=0.006180)", 0x2A, 2, 0x48, 0x7b, SensorUnit.Kelvin, 250 + 273.15,
                    -60 + 273.15, 10, m_RtdTwoAndThreeWireFilterLevels, m_RtdTwoAndThreeWireDefaultFilterLevelIndex)
                {
                    IsWireResistanceConfigurable = true,
                    NormalWiringPicture = "CR330_RTD_2W"
                },
                new SensorType("RTD", "Ni 100 (a=0.006180)", 0x2B, 3, 0x48, 0x7b, SensorUnit.Kelvin, 250 + 273.15,
                    -60 + 273.15, 10, m_RtdTwoAndThreeWireFilterLevels, m_RtdTwoAndThreeWireDefaultFilterLevelIndex)
                {
                    NormalWiringPicture = "CR330_RTD_3W"
                },
                new SensorType("RTD", "Ni 100 (a=0.006180)", 0x2C, 4, 0x48, 0x7b, SensorUnit.Kelvin, 250 + 273.15,
                    -60 + 273.15, 10, m_RtdFourWireFilterLevels, m_RtdFourWireDefaultFilterLevelIndex)
                {
                    NormalWiringPicture = "CR330_RTD_4W"
                },

                // RC Ni 1000 (a=0.006180)
                new SensorType("RTD", "Ni 1000 (a=0.006180)", 0x34, 2, 0x4A, 0x7D, SensorUnit.Kelvin, 180 + 273.15,
                    -50 + 273.15, 10, m_RtdTwoAndThreeWireFilterLevels, m_RtdTwoAndThreeWireDefaultFilterLevelIndex)
                {
                    IsWireResistanceConfigurable = true,
                    NormalWiringPicture = "CR330_RTD_2W"
                },
                new SensorType("RTD", "Ni 1000 (a=0.006180)", 0x35, 3, 0x4A, 0x7D, SensorUnit.Kelvin, 180 + 273.15,
                    -50 + 273.15, 10, m_RtdTwoAndThreeWireFilterLevels, m_RtdTwoAndThreeWireDefaultFilterLevelIndex)
                {
                    NormalWiringPicture = "CR330_RTD_3W"
                },
                new SensorType("RTD", "Ni 1000 (a=0.006180)", 0x36, 4, 0x4A, 0x7D, SensorUnit.Kelvin, 180 + 273.15,
                    -50 + 273.15, 10, m_RtdFourWireFilterLevels, m_RtdFourWireDefaultFilterLevelIndex)
                {
                    NormalWiringPicture = "CR330_RTD_4W"
                },

                // RC Pt x (a=0.003850)
                new SensorType("RTD", "Pt X (a=0.003850)", 0x3E, 2, 0xf0, 0xf0, SensorUnit.Kelvin, 850 + 273.15,
                    -200 + 273.15, 10, m_RtdTwoAndThreeWireFilterLevels, m_RtdTwoAndThreeWireDefaultFilterLevelIndex)
                {
                    IsWireResistanceConfigurable = true,
                    IsPtXResistanceConfigurable = true,
                    NormalWiringPicture = "CR330_RTD_2W"
                },
                new SensorType("RTD", "Pt X (a=0.003850)", 0x3F, 3, 0xf0, 0xf0, SensorUnit.Kelvin, 850 + 273.15,
                    -200 + 273.15, 10, m_RtdTwoAndThreeWireFilterLevels, m_RtdTwoAndThreeWireDefaultFilterLevelIndex)
                {
                    IsPtXResistanceConfigurable = true,
                    NormalWiringPicture = "CR330_RTD_3W"
                },
                new SensorType("RTD", "Pt X (a=0.003850)", 0x40, 4, 0xf0, 0xf0, SensorUnit.Kelvin, 850 + 273.15,
                    -200 + 273.15, 10, m_RtdFourWireFilterLevels, m_RtdFourWireDefaultFilterLevelIndex)
                {
                    IsPtXResistanceConfigurable = true,
                    NormalWiringPicture = "CR330_RTD_4W"
                },

                // RC Cu10 (a=0.004274)
                new SensorType("RTD", "Cu 10 (a=0.004274)", 0x48, 2, 0xf2, 0xf2, SensorUnit.Kelvin, 200 + 273.15,
                    -50 + 273.15, 83, m_RtdTwoAndThreeWireFilterLevels, m_RtdTwoAndThreeWireDefaultFilterLevelIndex)
                {
                    IsWireResistanceConfigurable = true,
                    NormalWiringPicture = "CR330_RTD_2W"
                },
                new SensorType("RTD", "Cu 10 (a=0.004274)", 0x49, 3, 0xf2, 0xf2, SensorUnit.Kelvin, 200 + 273.15,
                    -50 + 273.15, 83, m_RtdTwoAndThreeWireFilterLevels, m_RtdTwoAndThreeWireDefaultFilterLevelIndex)
                {
                    NormalWiringPicture = "CR330_RTD_3W"
                },
                new SensorType("RTD", "Cu 10 (a=0.004274)", 0x4A, 4, 0xf2, 0xf2, SensorUnit.Kelvin, 200 + 273.15,
                    -50 + 273.15, 83, m_RtdFourWireFilterLevels, m_RtdFourWireDefaultFilterLevelIndex)
                {
                    NormalWiringPicture = "CR330_RTD_4W"
                },

                // Direct Sensor Resistance 2-kOhm RC X 2k (0-2000 Ohm, linear)
                new SensorType("Other", "Resistance, 0-2kΩ", 0x02, 2, 0x01, 0xf5, SensorUnit.Ohm, 2000, 0, 10,
                    m_RtdTwoAndThreeWireFilterLevels, m_RtdTwoAndThreeWireDefaultFilterLevelIndex)
                {
                    IsWireResistanceConfigurable = true,
                    NormalWiringPicture = "CR330_RES_2W"
                },
                new SensorType("Other", "Resistance, 0-4kΩ", 0x03, 3, 0x01, 0xf5, SensorUnit.Ohm, 4000, 0, 10,
                    m_RtdTwoAndThreeWireFilterLevels, m_RtdTwoAndThreeWireDefaultFilterLevelIndex)
                {
                    NormalWiringPicture = "CR330_RES_3W"
                },
                new SensorType("Other", "Resistance, 0-4kΩ", 0x04, 4, 0x01, 0xf5, SensorUnit.Ohm, 4000, 0, 10,
                    m_RtdFourWireFilterLevels, m_RtdFourWireDefaultFilterLevelIndex)
                {
                    NormalWiringPicture = "CR330_RES_4W"
                },
                new SensorType("Other", "Resistance, 0-10kΩ", 0xCA, 2, 0xf4, 0xf5, SensorUnit.Ohm, 10000, 0, 10,
                    m_RtdTwoAndThreeWireFilterLevels, m_RtdTwoAndThreeWireDefaultFilterLevelIndex)
                {
                    IsWireResistanceConfigurable = true,
                    NormalWiringPicture = "CR330_RES_2W"
                },
                new SensorType("Other", "Resistance, 0-10kΩ", 0xCB, 3, 0xf4, 0xf5, SensorUnit.Ohm, 10000, 0, 10,
                    m_RtdTwoAndThreeWireFilterLevels, m_RtdTwoAndThreeWireDefaultFilterLevelIndex)
                {
                    NormalWiringPicture = "CR330_RES_3W"
                },
                new SensorType("Other", "Resistance, 0-10kΩ", 0xCC, 4, 0xf4, 0xf5, SensorUnit.Ohm, 10000, 0, 10,
                    m_RtdFourWireFilterLevels, m_RtdFourWireDefaultFilterLevelIndex)
                {
                    NormalWiringPicture = "CR330_RES_4W"
                },

                // Direct Sensing Potentiometer RC (%,0-100)
                new SensorType("Other", "Potentiometer", 0x53, 3, 0xf1, 0xf1, SensorUnit.Percent, 100, 0, 10,
                    m_RtdFourWireFilterLevels, m_RtdFourWireDefaultFilterLevelIndex)
                {
                    NormalWiringPicture = "CR330_POT"
                },

                // Direct mV/Volt Measurement
                new SensorType("Other", "Millivolt, <= 100 mV", 0x81, 2, 0x81, 0xf3, SensorUnit.MilliVolt, 100, -10, 2,
                    m_RtdFourWireFilterLevels, m_RtdFourWireDefaultFilterLevelIndex)
                {
                    NormalWiringPicture = "CR330_mV"
                },
                new SensorType("Other", "Volt, <= 1000 mV", 0x82, 2, 0x82, 0xf4, SensorUnit.Volt, 1, -0.01, 0.02,
                    m_RtdFourWireFilterLevels, m_RtdFourWireDefaultFilterLevelIndex)
                {
                    NormalWiringPicture = "CR330_mV"
                },
                new SensorType("Other", "Callendar Van Dusen", 0xCD, 2, 0x03, 0xf1, SensorUnit.Kelvin, 780,
                    -200, 0, m_RtdTwoAndThreeWireFilterLevels, m_RtdTwoAndThreeWireDefaultFilterLevelIndex)
                {
                    IsWireResistanceConfigurable = true,
                    IsCallendarVanDusenConfigurable = true,
                    NormalWiringPicture = "CR330_RTD_2W"
                },
                new SensorType("Other", "Callendar Van Dusen", 0xCE, 3, 0x03, 0xf1, SensorUnit.Kelvin, 780,
                    -200, 0, m_RtdTwoAndThreeWireFilterLevels, m_RtdTwoAndThreeWireDefaultFilterLevelIndex)
                {
                    IsCallendarVanDusenConfigurable = true,
                    NormalWiringPicture = "CR330_RTD_3W"
                },
                new SensorType("Other", "Callendar Van Dusen", 0xCF, 4, 0x03, 0xf1, SensorUnit.Kelvin, 780,
                    -200, 0, m_RtdFourWireFilterLevels, m_RtdFourWireDefaultFilterLevelIndex)
                {
                    IsCallendarVanDusenConfigurable = true,
                    NormalWiringPicture = "CR330_RTD_4W"
                },

                new SensorType("Other", "Lin_table, TC", 0xD0, 2, 0xf5, 0x01, SensorUnit.Kelvin, 3000, 0, 50, m_TcFilterLevels, m_TcDefaultFilterLevelIndex)
                {
                    IsColdJunctionTemperatureConfigurable = true,
                    NormalWiringPicture = "CR330_TC",
                    AlternativeWiringPicture = "CR330_TC_Ext_CJC"
                },

                new SensorType("Other", "Internal Temperature Sensor", 0xD1, 2, 0xf6, 0x00, SensorUnit.Kelvin, 85 + 273.15, -40 + 273.15, 1, m_RtdFourWireFilterLevels, m_RtdFourWireDefaultFilterLevelIndex),
                new SensorType("Other", "None", 0xFB, 0, 0xfb, 0, SensorUnit.None, 0, 0, 0, m_RtdFourWireFilterLevels, m_RtdFourWireDefaultFilterLevelIndex),
                new SensorType("Other", "Special", 200, 0, 253, 0, SensorUnit.None, 0, 0, 0, m_RtdFourWireFilterLevels, m_RtdFourWireDefaultFilterLevelIndex),

                new SensorType("Thermocouple", "T/C type B", 0x83, 2, 0x83, 128, SensorUnit.Kelvin, 1800 + 273.15, 400 + 273.15, 700,  m_TcFilterLevels, m_TcDefaultFilterLevelIndex)
                {
                    IsColdJunctionTemperatureConfigurable = true,
                    NormalWiringPicture = "CR330_TC",
                    AlternativeWiringPicture = "CR330_TC_Ext_CJC"
                },
                new SensorType("Thermocouple", "T/C type C", 0x84, 2, 0x84, -1, SensorUnit.Kelvin, 2315 + 273.15, 0 + 273.15, 200,  m_TcFilterLevels, m_TcDefaultFilterLevelIndex)
                {
                    IsColdJunctionTemperatureConfigurable = true,
                    NormalWiringPicture = "CR330_TC",
                    AlternativeWiringPicture = "CR330_TC_Ext_CJC"
                },
                new SensorType("Thermocouple", "T/C type D", 0x85, 2, 0x85, -1, SensorUnit.Kelvin, 2315 + 273.15, 0 + 273.15, 200,  m_TcFilterLevels, m_TcDefaultFilterLevelIndex)
                {
                    IsColdJunctionTemperatureConfigurable = true,
                    NormalWiringPicture = "CR330_TC",
                    AlternativeWiringPicture = "CR330_TC_Ext_CJC"
                },
                new SensorType("Thermocouple", "T/C type E", 0x86, 2, 0x86, 131, SensorUnit.Kelvin, 1000 + 273.15, -270 + 273.15, 50,  m_TcFilterLevels, m_TcDefaultFilterLevelIndex)
                {
                    IsColdJunctionTemperatureConfigurable = true,
                    NormalWiringPicture = "CR330_TC",
                    AlternativeWiringPicture = "CR330_TC_Ext_CJC"
                },
                new SensorType("Thermocouple", "T/C type J", 0x88, 2, 0x88, 133, SensorUnit.Kelvin, 1200 + 273.15, -210 + 273.15, 50,  m_TcFilterLevels, m_TcDefaultFilterLevelIndex)
                {
                    IsColdJunctionTemperatureConfigurable = true,
                    NormalWiringPicture = "CR330_TC",
                    AlternativeWiringPicture = "CR330_TC_Ext_CJC"
                },
                new SensorType("Thermocouple", "T/C type K", 0x89, 2, 0x89, 134, SensorUnit.Kelvin, 1300 + 273.15, -270 + 273.15, 50,  m_TcFilterLevels, m_TcDefaultFilterLevelIndex)
                {
                    IsColdJunctionTemperatureConfigurable = true,
                    NormalWiringPicture = "CR330_TC",
                    AlternativeWiringPicture = "CR330_TC_Ext_CJC"
                },
                new SensorType("Thermocouple", "T/C type N", 0x8A, 2, 0x8A, 135, SensorUnit.Kelvin, 1300 + 273.15, -270 + 273.15, 100,  m_TcFilterLevels, m_TcDefaultFilterLevelIndex)
                {
                    IsColdJunctionTemperatureConfigurable = true,
                    NormalWiringPicture = "CR330_TC",
                    AlternativeWiringPicture = "CR330_TC_Ext_CJC"
                },
                new SensorType("Thermocouple", "T/C type R", 0x8B, 2, 0x8B, 136, SensorUnit.Kelvin, 1750 + 273.15, -50 + 273.15, 300,  m_TcFilterLevels, m_TcDefaultFilterLevelIndex)
                {
                    IsColdJunctionTemperatureConfigurable = true,
                    NormalWiringPicture = "CR330_TC",
                    AlternativeWiringPicture = "CR330_TC_Ext_CJC"
                },
                new SensorType("Thermocouple", "T/C type S", 0x8C, 2, 0x8C, 137, SensorUnit.Kelvin, 1750 + 273.15, -50 + 273.15, 200,  m_TcFilterLevels, m_TcDefaultFilterLevelIndex)
                {
                    IsColdJunctionTemperatureConfigurable = true,
                    NormalWiringPicture = "CR330_TC",
                    AlternativeWiringPicture = "CR330_TC_Ext_CJC"
                },
                new SensorType("Thermocouple", "T/C type T", 0x8D, 2, 0x8D, 138, SensorUnit.Kelvin, 400 + 273.15, -270 + 273.15, 50,  m_TcFilterLevels, m_TcDefaultFilterLevelIndex)
                {
                    IsColdJunctionTemperatureConfigurable = true,
                    NormalWiringPicture = "CR330_TC",
                    AlternativeWiringPicture = "CR330_TC_Ext_CJC"
                }
            };

            // 13 is 0x0D, the three-wire "Pt 100 (a=0.003850)" entry. The First call on the next
            // line throws InvalidOperationException if no entry carries this code, so changing the
            // default requires a matching catalogue entry.
            SensorType = 13;
            // Takes the default filter level from the selected catalogue entry instead of from one
            // of the static tables directly.
            FilterLevel = SensorTypes.First(sensorType => sensorType.Type == SensorType).DefaultFilterLevel;

            // Capability flags: HART is switched off for this family, while the other listed
            // features are switched on.
            IsMessageAndDescriptorSupported = true;
            IsCurrentLoopValueConfigurable = true;
            IsHartSupported = false;
            IsResetToDefaultSupported = true;
            IsPasswordSupported = true;
            IsSimulationSupported = true;
            IsLoopVoltageSupported = true;
            IsErrorCorrectionSupported = true;
            IsOperationHoursSupported = true;
            IsAmbientTemperatureSupported = true;

            // Only NFC and Bluetooth are offered as ways to reach the device.
            SupportedConnectionTypes = new[] { ConnectionType.Nfc, ConnectionType.Bluetooth };
        }

        /// <summary>
        /// Set only when reading a Bluetooth record or an NFC user block; the Bluetooth write sends
        /// it as 1 or 0.
        /// </summary>
        public bool IsTransmitterErrorEnabled { get; private set; }

        /// <summary>
        /// In the Bluetooth record this travels with a factor of 1000. On the NFC read path the
        /// stored integer is divided by 1000 in integer arithmetic, so 1500 becomes 1.
        /// </summary>
        public int TransmitterError { get; private set; }

        /// <summary>
        /// Read from Bluetooth field 40 or the NFC user block, and written to the Bluetooth record
        /// as 1 or 0.
        /// </summary>
        public bool IsSpikeFilterEnabled { get; private set; }

        public int SpikeFilter { get; private set; }

        /// <summary>
        /// Stored as an int, but the NFC write casts it to byte, so only values from 0 to 255 keep
        /// their value there.
        /// </summary>
        public int ColdJunctionTemperatureOffset { get; private set; }

        public double TcLoopResistance { get; private set; }

        /// <summary>
        /// Always copied from WireResistance when either read path runs; nothing else in this class
        /// writes it.
        /// </summary>
        public double RtdLeadResistance { get; private set; }

        /// <summary>
        /// Refreshes the live readings from a status poll. A null status leaves both values
        /// unchanged.
        /// </summary>
        public override void UpdateFromDeviceStatus(DeviceStatusData deviceStatus)
        {
            if (deviceStatus != null)
            {
                // A missing device temperature falls back to 273.15 kelvin, which is 0 °C, and a
                // missing loop voltage falls back to 0.
                AmbientTemperatureCurrent = deviceStatus.DeviceTemperature ?? 273.15;
                LoopVoltage = deviceStatus.LoopVoltage ?? 0;
            }
        }

        /// <summary>
        /// Serialises the user settings into separator-joined text. The field order in the array
        /// below must match the indices read by InitializeBluetoothConfiguration, where written
        /// field n is read back as field n + 16. For example, sensorTypeValue is the fourth element
        /// written and comes back as fields[19].
        /// </summary>
        public override string GetBluetoothConfiguration()
        {
            var configurationDateValue = ConfigurationDate;
            // The unit enum is narrowed to one byte and formatted as two hex digits.
            var unitValue = HexConverter.Convert((byte)Unit, "X2");
            var sensorTypeValue = HexConverter.Convert(SensorType);
            // The connection-type field is always sent as 13, whatever sensor type is selected.
            var connectionTypeValue = HexConverter.Convert(13);
            // Values written with a factor of 1000 are read back in
            // InitializeBluetoothConfiguration with the same factor. This applies to wire
            // resistance, the fixed cold-junction temperature, the span values, the transmitter
            // error and the PtX resistance.
            var wireResistanceValue = HexConverter.Convert(WireResistance, "X8", 1000);
            var cjcTypeValue = HexConverter.Convert((byte)ColdJunctionTemperatureType);
            var cjcFixedTemperatureValue = HexConverter.Convert(FixedColdJunctionTemperature, "X8", 1000);
            var cjcOffsetValue = HexConverter.Convert(ColdJunctionTemperatureOffset);
            // The range limits travel as single-precision floats, so precision beyond float is
            // lost on the round trip.
            var rangeUpperValue = HexConverter.ConvertSingle((float)RangeUpper);
            var rangeLowerValue = HexConverter.ConvertSingle((float)RangeLower);
            var spanHiValue = HexConverter.Convert(SpanHighCurrentLoopValue, "X4", 1000);
            var spanLoValue = HexConverter.Convert(SpanLowCurrentLoopValue, "X4", 1000);
            var outPolarityIndexValue = HexConverter.Convert(OutputInverted);
            // UpScale is sent as 1 and any other indication as 2. The read side maps 1 back to
            // UpScale and every other value to DownScale.
            var sensorShortDetectionValue = HexConverter.Convert(SensorShortCircuit == ErrorIndication.UpScale ? 1 : 2);
            // The short-circuit and break parameter fields are always zero; only the detection
            // direction comes from the properties.
            var sensorShortParameterValue = HexConverter.Convert(0, "X4", 1);
            var sensorBreakDetectionValue = HexConverter.Convert(SensorBreak == ErrorIndication.UpScale ? 1 : 2);
            var sensorBreakParameterValue = HexConverter.Convert(0, "X4", 1);
            var trErrEnableValue = HexConverter.Convert(IsTransmitterErrorEnabled ? 1 : 0);
            var trErrParameterValue = HexConverter.Convert(TransmitterError, "X4", 1000);
            // Sends the position of FilterLevel within FilterLevels as two decimal digits, not
            // hex, so position 4 becomes "04". The read side parses it with int.Parse for the same
            // reason. If FilterLevel is not an exact element of the array, IndexOf returns -1 and
            // the field becomes "-01".
            var filterLevelValue = Array.IndexOf(FilterLevels, FilterLevel).ToString("d2");
            var spikeFilterEnableValue = HexConverter.Convert(IsSpikeFilterEnabled ? 1 : 0);
            var spikeFilterValue = HexConverter.Convert(SpikeFilter, "X4");
            var reserved1 = HexConverter.Convert(0, "X2", 1);
            var sensorCorrectionEnableValue = HexConverter.Convert(IsErrorCorrectionEnabled ? 1 : 0);
            // The device stores reference and measured points, while this object keeps measured
            // points plus offsets. The reference is rebuilt as measured + offset, so a measured
            // value of 100 with an offset of 0.5 is sent as 100.5.
            var corLoValue = HexConverter.ConvertSingle((float)(ErrorCorrectionMeasuredLower + ErrorCorrectionLower));
            var corHiValue = HexConverter.ConvertSingle((float)(ErrorCorrectionMeasuredUpper + ErrorCorrectionUpper));
            var measLoValue = HexConverter.ConvertSingle((float)(ErrorCorrectionMeasuredLower));
            var measHiValue = HexConverter.ConvertSingle((float)(ErrorCorrectionMeasuredUpper));
            var reserved3 = HexConverter.Convert(0, "X4", 1000);
            var ptxResistance = HexConverter.Convert(PtXResistance, "X8", 1000);
            var reserved5 = HexConverter.Convert(0, "X2", 1000);
            var cvdA = HexConverter.ConvertSingle((float)CvdA);
            var cvdB = HexConverter.ConvertSingle((float)CvdB);
            var cvdC = HexConverter.ConvertSingle((float)CvdC);
            var cvdR0 = HexConverter.ConvertSingle((float)CvdR0);
            var reserved6 = HexConverter.Convert(0, "X2", 1000);
            var reserved7 = HexConverter.Convert(0, "X2", 1000);
            var reserved8 = HexConverter.Convert(0, "X2", 1);
            var reserved9 = HexConverter.Convert(0, "X2", 1000);
            var reserved10 = HexConverter.Convert(0, "X4", 1000);
            var hartFinalAssemblyNumber = HexConverter.Convert(HartFinalAssemblyNumber, "X8");
            var hartLongTag = HartLongTag;
            // Fixed literal that fills the HART reserved slot; the read side takes field 58 into a
            // local and does not keep it.
            var hartReserved = "19000101";
            // The preamble field is always sent as 32.
            var hartPreamble = HexConverter.Convert(32);
            // Fixed-current mode is sent as 0 and any other mode as 1. The read side treats 0 as
            // fixed mode, so the flag survives a round trip.
            var hartPrimaryVariableCurrentLoop =
                HexConverter.Convert(IsHartFixedCurrentMode ? 0 : 1);
            var hartPollingAddress = HexConverter.Convert(HartPollingAddress, "X4");

            // The reserved values are placed between the real settings only to keep every later
            // field at the position the reader expects. Removing or reordering any element shifts
            // all the fields after it.
            var fields = new[]
            {
                configurationDateValue,
                unitValue,
                reserved6,
                sensorTypeValue,
                connectionTypeValue,
                wireResistanceValue,
                cjcTypeValue,
                cjcFixedTemperatureValue,
                cjcOffsetValue,
                rangeUpperValue,
                rangeLowerValue,
                spanHiValue,
                spanLoValue,
                outPolarityIndexValue,

                sensorShortDetectionValue,
                sensorShortParameterValue,
                sensorBreakDetectionValue,
                sensorBreakParameterValue,
                trErrEnableValue,
                trErrParameterValue,
                reserved9,
                reserved10,
                reserved3,
                filterLevelValue,
                spikeFilterEnableValue,
                spikeFilterValue,
                reserved7,
                sensorCorrectionEnableValue,
                corHiValue,
                measHiValue,
                corLoValue,
                measLoValue,
                reserved8,
                reserved1,
                ptxResistance,
                reserved5,
                cvdA,
                cvdB,
                cvdC,
                cvdR0,

                hartFinalAssemblyNumber,
                hartLongTag,
                hartReserved,
                hartPreamble,
                hartPrimaryVariableCurrentLoop,
                hartPollingAddress
            };

            // The separator is the same character that the read methods split on.
            return string.Join(ConfigurationSeperator.ToString(), fields);
        }

        /// <summary>
        /// Builds the identity record from tag, message, descriptor, user sign and the current UTC
        /// date. Each value is passed through AddPaddingIfNeeded with widths of 8, 32, 16, 8 and 8.
        /// </summary>
        public override string GetBluetoothIdentityConfiguration()
        {
            var tag = AddPaddingIfNeeded(Tag, 8);
            var message = AddPaddingIfNeeded(Message, 32);
            var descriptor = AddPaddingIfNeeded(Descriptor, 16);
            var userSign = AddPaddingIfNeeded(UserSign, 8);
            // The date is today's UTC date formatted with the invariant culture, not the stored
            // ConfigurationDate, so sending the record stamps a new configuration date.
            var configurationDate =
                AddPaddingIfNeeded(DateTime.UtcNow.ToString(DateFormat, CultureInfo.InvariantCulture), 8);

            var fields = new[] { tag, message, descriptor, userSign, configurationDate };
            return string.Join(ConfigurationSeperator.ToString(), fields);
        }

        /// <summary>
        /// Creates a new NFC configuration holding only the header and user blocks; the factory
        /// block is left as the new object's default.
        /// </summary>
        public override INfcDeviceConfiguration GetNfcConfigurationForWrite()
        {
            var configuration = new NfcTransmitterConfiguration();

            // The header gets the first manufacturer id before the user settings are copied in.
            WriteNfcConfigurationHeader(configuration);
            WriteNfcConfigurationUser(configuration);

            return configuration;
        }

        /// <summary>
        /// Reads five identity values from a separator-joined device-info string, trimming each
        /// one. It does not check the length, so a string with fewer than ten fields throws
        /// IndexOutOfRangeException and a null string throws NullReferenceException.
        /// </summary>
        public override void InitializeDeviceInfo(string deviceInfo)
        {
            var fields = deviceInfo.Split(ConfigurationSeperator);

            // Fields 0 to 4 are not used here; the product id sits at index 5 in this record,
            // whereas the full configuration record has it at index 0.
            Metadata.ProductId = fields[5].Trim();
            HardwareVersion = fields[6].Trim();
            SerialNumber = fields[7].Trim();
            PoNumber = fields[8].Trim();
            FirmwareVersion = fields[9].Trim();
        }

        /// <summary>
        /// Parses the full Bluetooth configuration record into properties. Indices 0 to 15 hold
        /// identity and status values, and indices 16 to 61 follow the same layout that
        /// GetBluetoothConfiguration writes.
        /// </summary>
        public override void InitializeBluetoothConfiguration(string configuration)
        {
            var fields = configuration.Split(ConfigurationSeperator);
            // A record with fewer than 62 fields is ignored without any error, and every property
            // keeps its previous value.
            if (fields.Length < 62)
            {
                return;
            }

            // The product id is copied both into the metadata and into the object's own ProductId;
            // unlike the neighbouring fields, it is not trimmed.
            Metadata.ProductId = fields[0];
            ProductId = Metadata.ProductId;
            HardwareVersion = fields[1].Trim();
            SerialNumber = fields[2].Trim();
            PoNumber = fields[3].Trim();
            FirmwareVersion = fields[4].Trim();

            var hardwarePLockValue = fields[5].Trim();

            // Hex text becomes a number through HexConverter and is then cast to the property
            // type. The cast to byte for LoopVoltageMax keeps only the low eight bits.
            HartSerialNumber = (uint)HexConverter.Convert(fields[6]);
            OperationalHours = (long)HexConverter.Convert(fields[7]);

            AmbientTemperatureMin = (long)HexConverter.Convert(fields[8]);
            AmbientTemperatureMax = (long)HexConverter.Convert(fields[9]);
            LoopVoltageMax = (byte)HexConverter.Convert(fields[10]);
            ConfigurationCounter = (long)HexConverter.Convert(fields[11]);

            Tag = fields[12].Trim();
            Message = fields[13].Trim();
            Descriptor = fields[14].Trim();
            UserSign = fields[15].Trim();
            // Kept exactly as received, without trimming or parsing.
            ConfigurationDate = fields[16];
            Unit = (TemperatureUnit)(byte)HexConverter.Convert(fields[17]);

            var reserved6 = HexConverter.Convert(fields[18], 1000);

            // SensorType is set before FilterLevel is looked up at field 39 further down.
            SensorType = (byte)HexConverter.Convert(fields[19]);
            var connectionType = (byte)HexConverter.Convert(fields[20]);

            WireResistance = HexConverter.Convert(fields[21], 1000);
            // The lead resistance always mirrors the wire resistance that was just read.
            RtdLeadResistance = WireResistance;

            ColdJunctionTemperatureType = (ColdJunctionTemperatureType)(byte)HexConverter.Convert(fields[22]);
            FixedColdJunctionTemperature = HexConverter.Convert(fields[23], 1000);
            ColdJunctionTemperatureOffset = (int)HexConverter.Convert(fields[24]);

            RangeUpper = HexConverter.ConvertSingle(fields[25]);
            RangeLower = HexConverter.ConvertSingle(fields[26]);
            SpanHighCurrentLoopValue = HexConverter.Convert(fields[27], 1000);
            SpanLowCurrentLoopValue = HexConverter.Convert(fields[28], 1000);
            OutputInverted = (byte)HexConverter.Convert(fields[29]);

            var sensorShortCicuitValue = (byte)HexConverter.Convert(fields[30]);
            // Only the value 0x01 means UpScale; 0, 2 or any other value means DownScale. The same
            // rule applies to the sensor-break field below.
            SensorShortCircuit = 0x01 == sensorShortCicuitValue ? ErrorIndication.UpScale : ErrorIndication.DownScale;
            var sensorShortCircuitCurrentValue = (ushort)HexConverter.Convert(fields[31]);

            var sensorBreakValue = (byte)HexConverter.Convert(fields[32]);
            SensorBreak = 0x01 == sensorBreakValue ? ErrorIndication.UpScale : ErrorIndication.DownScale;
            var sensorBreakCurrentValue = (ushort)HexConverter.Convert(fields[33]);

            // Enable flags are true only when the field converts to exactly 1.
            IsTransmitterErrorEnabled = HexConverter.Convert(fields[34]) == 1;
            TransmitterError = (int)HexConverter.Convert(fields[35], 1000);
            var reserved9 = (byte)HexConverter.Convert(fields[36], 1000);
            var reserved10 = (int)HexConverter.Convert(fields[37], 1000);

            var filterLevelValue = (int)HexConverter.Convert(fields[38], 1000);
            // Field 38 sits in the slot that the writer fills with a reserved zero. The filter
            // level comes from field 39, read as a decimal position into FilterLevels; a position
            // outside the array throws IndexOutOfRangeException.
            FilterLevel = FilterLevels[int.Parse(fields[39])];

            IsSpikeFilterEnabled = HexConverter.Convert(fields[40]) == 1;
            SpikeFilter = (int)HexConverter.Convert(fields[41]);
            var reserved7 = (byte)HexConverter.Convert(fields[42], 1000);

            IsErrorCorrectionEnabled = HexConverter.Convert(fields[43]) == 1;
            // The record carries reference and measured points, and the offset is derived as
            // reference minus measured. A reference of 100.5 with a measured value of 100 gives an
            // upper offset of 0.5, the reverse of the sum used when writing.
            var correctionReferenceUpperValue = HexConverter.ConvertSingle((fields[44]));
            ErrorCorrectionMeasuredUpper = HexConverter.ConvertSingle((fields[45]));
            ErrorCorrectionUpper = correctionReferenceUpperValue - ErrorCorrectionMeasuredUpper;

            var correctionReferenceLowerValue = HexConverter.ConvertSingle(fields[46]);
            ErrorCorrectionMeasuredLower = HexConverter.ConvertSingle((fields[47]));
            ErrorCorrectionLower = correctionReferenceLowerValue - ErrorCorrectionMeasuredLower;

            // Fields 48, 49 and 51 line up with the writer's reserved8, reserved1 and reserved5
            // slots and are read only into locals.
            var reserved8 = (byte)HexConverter.Convert(fields[48]);

            var lowerNotBlockedValue = (byte)HexConverter.Convert(fields[49]);

            PtXResistance = HexConverter.Convert(fields[50], 1000);
            var upperResistanceValue = HexConverter.Convert(fields[51]);
            CvdA = HexConverter.ConvertSingle(fields[52]);
            CvdB = HexConverter.ConvertSingle(fields[53]);
            CvdC = HexConverter.ConvertSingle(fields[54]);
            CvdR0 = HexConverter.ConvertSingle(fields[55]);
            HartFinalAssemblyNumber = (uint)HexConverter.Convert(fields[56]);

            HartLongTag = fields[57];
            var hartReserved = fields[58];
            var hartPreamble = (byte)HexConverter.Convert(fields[59], 1000);

            // Field 60 equal to 0 means fixed-current mode, matching the 0/1 encoding used when
            // writing.
            IsHartFixedCurrentMode = HexConverter.Convert(fields[60]) == 0;
            HartPollingAddress = (byte)HexConverter.Convert(fields[61]);
        }

        /// <summary>
        /// Loads the settings from an NFC read and then the live temperature and loop voltage held
        /// in the same configuration.
        /// </summary>
        public override void InitializeNfcConfiguration(INfcDeviceConfiguration configuration)
        {
            // The "as" cast gives null for any other configuration type, and the first header
            // access then throws NullReferenceException.
            var transmitterConfiguration = configuration as NfcTransmitterConfiguration;

            // The header and the factory block are read first because they throw on a
            // manufacturer or product mismatch before any user settings are copied.
            ReadNfcConfigurationHeader(transmitterConfiguration);
            ReadNfcConfigurationFactory(transmitterConfiguration);
            ReadNfcConfigurationUser(transmitterConfiguration);

            // The same fallbacks as UpdateFromDeviceStatus apply: 273.15 kelvin for a missing
            // temperature and 0 for a missing loop voltage.
            AmbientTemperatureCurrent = transmitterConfiguration.Temperature ?? 273.15;
            LoopVoltage = transmitterConfiguration.LoopVoltage ?? 0;
        }

        /// <summary>
        /// Builds a printable summary of the current settings as labelled text fields, stamped with
        /// today's local date.
        /// </summary>
        public override ConfigurationProtocol GetConfigurationProtocol()
        {
            var protocolFields = new List<ConfigurationProtocolField>();
            protocolFields.Add(new ConfigurationProtocolField("Transmitter", Metadata.Name));
            protocolFields.Add(new ConfigurationProtocolField("Tag", Tag));
            protocolFields.Add(new ConfigurationProtocolField("Descriptor", Descriptor));
            protocolFields.Add(new ConfigurationProtocolField("Message", Message));

            // FirstOrDefault returns null when SensorType has no catalogue entry, and the next
            // line then throws NullReferenceException on sensorType.Name.
            var sensorType = SensorTypes.FirstOrDefault(sensorType => sensorType.Type == SensorType);
            protocolFields.Add(new ConfigurationProtocolField("Sensors", sensorType.Name));

            // Range limits are converted from the stored values into the selected display unit and
            // formatted with the N1 pattern, which uses the current culture and shows one decimal
            // place.
            protocolFields.Add(
                new ConfigurationProtocolField("Lower range value",
                    string.Format("{0:N1} {1}", sensorType.ConvertToUnit(RangeLower, Unit),
                        sensorType.UnitDisplayName(Unit))));
            protocolFields.Add(
                new ConfigurationProtocolField("Upper range value",
                    string.Format("{0:N1} {1}", sensorType.ConvertToUnit(RangeUpper, Unit),
                        sensorType.UnitDisplayName(Unit))));
            // The wire count comes from the catalogue entry, not from anything read off the
            // device.
            protocolFields.Add(new ConfigurationProtocolField("Connection", string.Format("{0} wire", sensorType.Wires)));
            // Any indication other than UpScale is printed as down scale, matching the two-way
            // mapping used by the read paths.
            protocolFields.Add(new ConfigurationProtocolField("Sensor break",
                SensorBreak == ErrorIndication.UpScale ? "Up scale (>= 21 mA)" : "Down scale (<= 3,6 mA)"));
            protocolFields.Add(new ConfigurationProtocolField("Sensor short",
                SensorShortCircuit == ErrorIndication.UpScale ? "Up scale (>= 21 mA)" : "Down scale (<= 3,6 mA)"));

            protocolFields.Add(new ConfigurationProtocolField("Serial number", SerialNumber));
            protocolFields.Add(new ConfigurationProtocolField("Configuration Counter",
                string.Format("{0}", ConfigurationCounter)));
            protocolFields.Add(new ConfigurationProtocolField("Operational Hours",
                string.Format("{0}", OperationalHours)));
            protocolFields.Add(new ConfigurationProtocolField("Signature", UserSign));
            protocolFields.Add(new ConfigurationProtocolField("Configuration Date", ConfigurationDate));

            // Uses local time, unlike the configuration-date fields, which use UTC.
            return new ConfigurationProtocol("Protocol", DateTime.Now.ToString("yyyy-MM-dd"),
                protocolFields.ToArray());
        }

        /// <summary>
        /// Checks the manufacturer id and then copies the run-time counters from the NFC header
        /// block.
        /// </summary>
        private void ReadNfcConfigurationHeader(NfcTransmitterConfiguration configuration)
        {
            // The check runs before any assignment, so a mismatch leaves the object untouched.
            if (!Metadata.IsCompatibleManufactureId(configuration.Header.ManufactureId))
            {
                throw new InvalidOperationException("Wrong transmitter");
            }

            OperationalHours = configuration.Header.OperationalHours;
            AmbientTemperatureMax = configuration.Header.AmbientTemperatureMax;
            AmbientTemperatureMin = configuration.Header.AmbientTemperatureMin;
            LoopVoltageMax = configuration.Header.LoopVoltageMax;
        }

        /// <summary>
        /// Copies every user setting from the NFC user block, scaling the thousandth-based integers
        /// down and turning reference/measured pairs into offsets. This is the inverse of
        /// WriteNfcConfigurationUser.
        /// </summary>
        private void ReadNfcConfigurationUser(NfcTransmitterConfiguration configuration)
        {
            Tag = configuration.User.Tag;
            Message = configuration.User.Message;
            Descriptor = configuration.User.Descriptor;
            UserSign = configuration.User.UserSign;
            ConfigurationDate = configuration.User.ConfigurationDate;
            ConfigurationCounter = configuration.User.ConfigCounter;
            Unit = configuration.User.Unit;
            SensorType = configuration.User.SensorType;

            // The block stores thousandths, so 12345 becomes 12.345, and the lead resistance is
            // then copied from it.
            WireResistance = configuration.User.WireResistance / 1000.0;
            RtdLeadResistance = WireResistance;

            ColdJunctionTemperatureType = configuration.User.ColdJunctionTemperatureType;
            FixedColdJunctionTemperature = configuration.User.FixedColdJunctionTemperature / 1000.0;
            ColdJunctionTemperatureOffset = configuration.User.ColdJunctionTemperatureOffset;
            RangeUpper = configuration.User.RangeUpper;
            RangeLower = configuration.User.RangeLower;
            SpanHighCurrentLoopValue = configuration.User.SpanHighCurrentLoopValue / 1000.0;
            SpanLowCurrentLoopValue = configuration.User.SpanLowCurrentLoopValue / 1000.0;
            OutputInverted = configuration.User.OutputInverted;

            // On this path both detections are always marked enabled; only their up or down
            // direction comes from the block.
            IsSensorShortCircuitEnabled = true;
            SensorShortCircuit = configuration.User.SensorShortCircuit;

            IsSensorBreakEnabled = true;
            SensorBreak = configuration.User.SensorBreak;

            IsTransmitterErrorEnabled = configuration.User.IsTransmitterErrorEnabled;
            // Integer division: the result is truncated toward zero, so 2999 gives 2.
            TransmitterError = configuration.User.TransmitterError / 1000;

            CvdA = configuration.User.CvdA;
            CvdB = configuration.User.CvdB;
            CvdC = configuration.User.CvdC;
            CvdR0 = configuration.User.CvdR0;

            // The block stores a position, not a value. A position of 0 to 16 selects from a
            // 17-value table, and a larger one throws IndexOutOfRangeException.
            FilterLevel = FilterLevels[configuration.User.FilterLevelIndex];
            IsSpikeFilterEnabled = configuration.User.IsSpikeFilterEnabled;
            SpikeFilter = configuration.User.SpikeFilter;

            IsErrorCorrectionEnabled = configuration.User.IsErrorCorrectionEnabled;
            // The offsets are computed straight from the block's own fields, so the order relative
            // to the two assignments below does not matter. A reference of 100.5 with a measured
            // value of 100 gives 0.5.
            ErrorCorrectionUpper = configuration.User.ErrorCorrectionReferenceUpper -
                                   configuration.User.ErrorCorrectionMeasuredUpper;
            ErrorCorrectionLower = configuration.User.ErrorCorrectionReferenceLower -
                                   configuration.User.ErrorCorrectionMeasuredLower;
            ErrorCorrectionMeasuredLower = configuration.User.ErrorCorrectionMeasuredLower;
            ErrorCorrectionMeasuredUpper = configuration.User.ErrorCorrectionMeasuredUpper;

            // Stored in thousandths like the write side, so 100500 gives 100.5.
            PtXResistance = configuration.User.PtXResistance / 1000.0;

            HartFinalAssemblyNumber = configuration.User.HartFinalAssemblyNumber;
            HartLongTag = configuration.User.HartLongTag;
            IsHartFixedCurrentMode = configuration.User.IsHartFixedCurrentMode;
            HartPollingAddress = configuration.User.HartPollingAddress;
        }

        /// <summary>
        /// Copies the factory identity values once the product id has passed the compatibility
        /// check.
        /// </summary>
        private void ReadNfcConfigurationFactory(NfcTransmitterConfiguration configuration)
        {
            // By the time this runs, only the header data has been copied into the object.
            if (!Metadata.IsCompatibleProductId(configuration.Factory.ProductId))
            {
                throw new InvalidOperationException("Incompatible Product!");
            }

            // These assignments run only after the product check has passed, so a rejected block
            // changes no factory value.
            ProductId = configuration.Factory.ProductId;
            PoNumber = configuration.Factory.PoNumber;
            HardwareVersion = configuration.Factory.HardwareVersion;
            SerialNumber = configuration.Factory.SerialNumber;
            HartSerialNumber = configuration.Factory.HartSerialNumber;
            FirmwareVersion = configuration.Factory.FirmwareVersion;
        }

        /// <summary>
        /// Writes the first manufacturer id from the metadata into the header. This is the id that
        /// ReadNfcConfigurationHeader checks when a configuration is read back.
        /// </summary>
        protected void WriteNfcConfigurationHeader(NfcTransmitterConfiguration configuration)
        {
            configuration.Header.ManufactureId = Metadata.ManufactureIds[0];
        }

        /// <summary>
        /// Fills the NFC user block from the properties. Doubles are scaled to thousandths and cast
        /// to the block's integer types, and offsets are turned back into reference values.
        /// </summary>
        protected void WriteNfcConfigurationUser(NfcTransmitterConfiguration configuration)
        {
            configuration.User.Tag = Tag;
            configuration.User.Message = Message;
            configuration.User.Descriptor = Descriptor;
            configuration.User.UserSign = UserSign;
            // The configuration date is replaced with the current UTC date at write time,
            // formatted with the invariant culture.
            configuration.User.ConfigurationDate = DateTime.UtcNow.ToString(DateFormat, CultureInfo.InvariantCulture);
            configuration.User.Unit = Unit;
            configuration.User.SensorType = SensorType;

            // The cast truncates toward zero, so 12.3456 becomes 12345.
            configuration.User.WireResistance = (uint)(WireResistance * 1000.0);

            configuration.User.ColdJunctionTemperatureType = ColdJunctionTemperatureType;
            configuration.User.FixedColdJunctionTemperature = (int)(FixedColdJunctionTemperature * 1000.0);
            // The byte cast keeps only the low eight bits, so an offset of -1 is stored as 255.
            configuration.User.ColdJunctionTemperatureOffset = (byte)ColdJunctionTemperatureOffset;

            configuration.User.RangeUpper = (float)RangeUpper;
            configuration.User.RangeLower = (float)RangeLower;
            // Scaled to thousandths in a ushort, so 20.5 becomes 20500. Values above 65.535 do not
            // fit into the field.
            configuration.User.SpanHighCurrentLoopValue = (ushort)(SpanHighCurrentLoopValue * 1000.0);
            configuration.User.SpanLowCurrentLoopValue = (ushort)(SpanLowCurrentLoopValue * 1000.0);
            configuration.User.OutputInverted = OutputInverted;
            configuration.User.SensorShortCircuit = SensorShortCircuit;
            configuration.User.SensorBreak = SensorBreak;

            configuration.User.CvdA = (float)CvdA;
            configuration.User.CvdB = (float)CvdB;
            configuration.User.CvdC = (float)CvdC;
            configuration.User.CvdR0 = (float)CvdR0;

            // Stores the position of the current filter level. A value that is not in FilterLevels
            // gives -1, which the byte cast turns into 255.
            configuration.User.FilterLevelIndex = (byte)Array.IndexOf(FilterLevels, FilterLevel);
            configuration.User.IsErrorCorrectionEnabled = IsErrorCorrectionEnabled;
            configuration.User.ErrorCorrectionMeasuredLower = (float)ErrorCorrectionMeasuredLower;
            configuration.User.ErrorCorrectionMeasuredUpper = (float)ErrorCorrectionMeasuredUpper;
            // Reference = measured + offset, the inverse of the subtraction in
            // ReadNfcConfigurationUser. A measured value of 100 with an offset of 0.5 is stored as
            // 100.5.
            configuration.User.ErrorCorrectionReferenceUpper =
                (float)(ErrorCorrectionMeasuredUpper + ErrorCorrectionUpper);
            configuration.User.ErrorCorrectionReferenceLower =
                (float)(ErrorCorrectionMeasuredLower + ErrorCorrectionLower);
            // The PtX resistance is stored in thousandths, matching the division by 1000 on the
            // read side.
            configuration.User.PtXResistance = (uint)(PtXResistance * 1000.0);

            configuration.User.HartFinalAssemblyNumber = HartFinalAssemblyNumber;
            configuration.User.HartLongTag = HartLongTag;
            configuration.User.IsHartFixedCurrentMode = IsHartFixedCurrentMode;
            configuration.User.HartPollingAddress = HartPollingAddress;
        }
    }
}
