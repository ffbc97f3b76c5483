/*
 * Builds the fixed list of sensor inputs a Transmitter230 can be configured for, sets its
 * capability flags, and can then load device state from one of two sources. Every constructor
 * passes through the metadata constructor. That constructor first lets TransmitterBase handle the
 * metadata, then assigns SensorTypes and the feature flags. The string path then applies a
 * device-info string followed by a configuration string, while the NFC path applies a
 * configuration object; both run only after the sensor list and flags are set. Temperature limits
 * are stored in kelvin, so each is written as a Celsius figure plus 273.15.
 */
namespace MineTra.Transmitters
{
    /// <summary>
    /// Unlike Transmitter330 and Transmitter530, which assign only IsHartSupported and leave
    /// SensorTypes as the base constructor leaves it, this class replaces SensorTypes with its own
    /// list and switches several features off. The limits of each entry are in the unit it names:
    /// kelvin for RTD, thermocouple and internal entries, ohm for resistance, and millivolt or volt
    /// for the voltage inputs. The volt entry spans -0.01 to 1.0 V, that is -10 to 1000 mV, with a
    /// 0.02 V (20 mV) minimum span. That is ten times the 2.0 mV minimum span of the millivolt
    /// entry, whose range is -10 to 100 mV.
    /// </summary>
    public class Transmitter230 : TransmitterBase
    {
        #region Constructors

        /// <summary>
        /// Passes null as the metadata, which goes straight on to the TransmitterBase constructor.
        /// An instance built this way still gets the same sensor list and flags as one built with
        /// metadata, because that setup lives in the chained constructor body and not in the base.
        /// </summary>
        public Transmitter230() : this(null) { }

        /// <summary>
        /// The base constructor finishes before this body runs, so every assignment below replaces
        /// whatever SensorTypes or flag value TransmitterBase left. Each SensorType pairs an input
        /// kind with its wire count, three definition numbers, a unit, lower and upper range
        /// limits, a smallest allowed span, and a filter level list with its default index. Worked
        /// limits for Pt 100: -200.0 + 273.15 = 73.15 K and 850.0 + 273.15 = 1123.15 K, which
        /// leaves a 1050 K range against a 10 K minimum span. The nickel entries stop lower, at
        /// 523.15 K for Ni 120 and Ni 100 and at 453.15 K for Ni 1000.
        /// </summary>
        public Transmitter230(DeviceMetadata transmitterMetadata) : base(transmitterMetadata)
        {
            // This two-value array, Internal and Fixed, is built once and passed as
            // ColdJunctionTemperatureTypes to all ten thermocouple entries and to no other entry,
            // so editing it changes the choices offered for every thermocouple type together. The
            // thermocouples differ most in minimumSpan. Type B needs 700 K across 673.15 to
            // 2073.15 K, half of its 1400 K range, against 50 K for types E, J, K and T, 100 K for
            // N, 200 K for C, D and S, and 300 K for R. Types C and D carry a
            // hartPvSensorDefinitionNumber of -1, the only negative value in the list.
            ColdJunctionTemperatureType[] coldJunctionTemperatureTypes =
            {
                ColdJunctionTemperatureType.Internal,
                ColdJunctionTemperatureType.Fixed,
            };

            // The 34 entries fall into three groups by productType. There are eighteen RTD entries
            // (six element types, each listed for 2, 3 and 4 wires), six Other entries (three
            // resistance ranges, millivolt, volt and the internal sensor) and ten thermocouples.
            // For RTD and resistance entries the last digit of sensorDefinitionNumber equals
            // wiringCount, as in 12, 13 and 14 for Pt 100 (a=0.003850). The wiring variants of one
            // element share both temperatureDefinitionNumber and hartPvSensorDefinitionNumber. The
            // resistance range depends on wiring: 0 to 2000 Ω for 2 wires, but 0 to 4000 Ω for 3
            // or 4 wires.
            SensorTypes = new SensorType[]
            {
                new SensorType
                (
                    productType: "RTD",
                    units: "Pt 100 (a=0.003850)",
                    sensorDefinitionNumber: 12,
                    wiringCount: 2,
                    temperatureDefinitionNumber: 12,
                    hartPvSensorDefinitionNumber: 102,
                    unit: SensorUnit.Kelvin,
                    upperRangeLimit: 850.0 + 273.15,
                    lowerRangeLimit: -200.0 + 273.15,
                    minimumSpan: 10,
                    filterLevels: m_RtdTwoAndThreeWireFilterLevels,
                    defaultFilterLevelIndex: m_RtdTwoAndThreeWireDefaultFilterLevelIndex
                )
                {
                    // IsWireResistanceConfigurable is set on every 2-wire RTD entry and on the
                    // 2-wire resistance entry, and on no 3- or 4-wire entry. The millivolt, volt
                    // and internal entries are also listed with wiringCount 2, yet they do not set
                    // it. Filter levels follow a similar split: 2- and 3-wire RTD and resistance
                    // entries use the two-and-three-wire list, while 4-wire, millivolt, volt and
                    // internal entries use the four-wire list. Only the three Pt X entries set
                    // IsPtXResistanceConfigurable, and only thermocouples set
                    // AlternativeWiringPicture. The internal sensor entry has no initializer, so
                    // these properties keep the SensorType defaults.
                    IsWireResistanceConfigurable = true,
                    NormalWiringPicture = "CR330_RTD_2W",
                },
                new SensorType
                (
                    productType: "RTD",
                    units: "Pt 100 (a=0.003850)",
                    sensorDefinitionNumber: 13,
                    wiringCount: 3,
                    temperatureDefinitionNumber: 12,
                    hartPvSensorDefinitionNumber: 102,
                    unit: SensorUnit.Kelvin,
                    upperRangeLimit: 850.0 + 273.15,
                    lowerRangeLimit: -200.0 + 273.15,
                    minimumSpan: 10,
                    filterLevels: m_RtdTwoAndThreeWireFilterLevels,
                    defaultFilterLevelIndex: m_RtdTwoAndThreeWireDefaultFilterLevelIndex
                )
                {
                    NormalWiringPicture = "CR330_RTD_3W",
                },
                new SensorType
                (
                    productType: "RTD",
                    units: "Pt 100 (a=0.003850)",
                    sensorDefinitionNumber: 14,
                    wiringCount: 4,
                    temperatureDefinitionNumber: 12,
                    hartPvSensorDefinitionNumber: 102,
                    unit: SensorUnit.Kelvin,
                    upperRangeLimit: 850.0 + 273.15,
                    lowerRangeLimit: -200.0 + 273.15,
                    minimumSpan: 10,
                    filterLevels: m_RtdFourWireFilterLevels,
                    defaultFilterLevelIndex: m_RtdFourWireDefaultFilterLevelIndex
                )
                {
                    NormalWiringPicture = "CR330_RTD_4W",
                },
                new SensorType
                (
                    productType: "RTD",
                    units: "Pt 100 (a=0.003916)",
                    sensorDefinitionNumber: 22,
                    wiringCount: 2,
                    temperatureDefinitionNumber: 22,
                    hartPvSensorDefinitionNumber: 108,
                    unit: SensorUnit.Kelvin,
                    upperRangeLimit: 850.0 + 273.15,
                    lowerRangeLimit: -200.0 + 273.15,
                    minimumSpan: 10,
                    filterLevels: m_RtdTwoAndThreeWireFilterLevels,
                    defaultFilterLevelIndex: m_RtdTwoAndThreeWireDefaultFilterLevelIndex
                )
                {
                    IsWireResistanceConfigurable = true,
                    NormalWiringPicture = "CR330_RTD_2W",
                },
                new SensorType
                (
                    productType: "RTD",
                    units: "Pt 100 (a=0.003916)",
                    sensorDefinitionNumber: 23,
                    wiringCount: 3,
                    temperatureDefinitionNumber: 22,
                    hartPvSensorDefinitionNumber: 108,
                    unit: SensorUnit.Kelvin,
                    upperRangeLimit: 850.0 + 273.15,
                    lowerRangeLimit: -200.0 + 273.15,
                    minimumSpan: 10,
                    filterLevels: m_RtdTwoAndThreeWireFilterLevels,
                    defaultFilterLevelIndex: m_RtdTwoAndThreeWireDefaultFilterLevelIndex
                )
                {
                    NormalWiringPicture = "CR330_RTD_3W",
                },
                new SensorType
                (
                    productType: "RTD",
                    units: "Pt 100 (a=0.003916)",
                    sensorDefinitionNumber: 24,
                    wiringCount: 4,
                    temperatureDefinitionNumber: 22,
                    hartPvSensorDefinitionNumber: 108,
                    unit: SensorUnit.Kelvin,
                    upperRangeLimit: 850.0 + 273.15,
                    lowerRangeLimit: -200.0 + 273.15,
                    minimumSpan: 10,
                    filterLevels: m_RtdFourWireFilterLevels,
                    defaultFilterLevelIndex: m_RtdFourWireDefaultFilterLevelIndex
                )
                {
                    NormalWiringPicture = "CR330_RTD_4W",
                },
                new SensorType
                (
                    productType: "RTD",
                    units: "Ni 120 (a=0.006720)",
                    sensorDefinitionNumber: 32,
                    wiringCount: 2,
                    temperatureDefinitionNumber: 63,
                    hartPvSensorDefinitionNumber: 120,
                    unit: SensorUnit.Kelvin,
                    upperRangeLimit: 250.0 + 273.15,
                    lowerRangeLimit: -60.0 + 273.15,
                    minimumSpan: 10,
                    filterLevels: m_RtdTwoAndThreeWireFilterLevels,
                    defaultFilterLevelIndex: m_RtdTwoAndThreeWireDefaultFilterLevelIndex
                )
                {
                    IsWireResistanceConfigurable = true,
                    NormalWiringPicture = "CR330_RTD_2W",
                },
                new SensorType
                (
                    productType: "RTD",
                    units: "Ni 120 (a=0.006720)",
                    sensorDefinitionNumber: 33,
                    wiringCount: 3,
                    temperatureDefinitionNumber: 63,
                    hartPvSensorDefinitionNumber: 120,
                    unit: SensorUnit.Kelvin,
                    upperRangeLimit: 250.0 + 273.15,
                    lowerRangeLimit: -60.0 + 273.15,
                    minimumSpan: 10,
                    filterLevels: m_RtdTwoAndThreeWireFilterLevels,
                    defaultFilterLevelIndex: m_RtdTwoAndThreeWireDefaultFilterLevelIndex
                )
                {
                    NormalWiringPicture = "CR330_RTD_3W",
                },
                new SensorType
                (
                    productType: "RTD",
                    units: "Ni 120 (a=0.006720)",
                    sensorDefinitionNumber: 34,
                    wiringCount: 4,
                    temperatureDefinitionNumber: 63,
                    hartPvSensorDefinitionNumber: 120,
                    unit: SensorUnit.Kelvin,
                    upperRangeLimit: 250.0 + 273.15,
                    lowerRangeLimit: -60.0 + 273.15,
                    minimumSpan: 10,
                    filterLevels: m_RtdFourWireFilterLevels,
                    defaultFilterLevelIndex: m_RtdFourWireDefaultFilterLevelIndex
                )
                {
                    NormalWiringPicture = "CR330_RTD_4W",
                },
                new SensorType
                (
                    productType: "RTD",
                    units: "Ni 100 (a=0.006180)",
                    sensorDefinitionNumber: 42,
                    wiringCount: 2,
                    temperatureDefinitionNumber: 72,
                    hartPvSensorDefinitionNumber: 123,
                    unit: SensorUnit.Kelvin,
                    upperRangeLimit: 250.0 + 273.15,
                    lowerRangeLimit: -60.0 + 273.15,
                    minimumSpan: 10,
                    filterLevels: m_RtdTwoAndThreeWireFilterLevels,
                    defaultFilterLevelIndex: m_RtdTwoAndThreeWireDefaultFilterLevelIndex
                )
                {
                    IsWireResistanceConfigurable = true,
                    NormalWiringPicture = "CR330_RTD_2W",
                },
                new SensorType
                (
                    productType: "RTD",
                    units: "Ni 100 (a=0.006180)",
                    sensorDefinitionNumber: 43,
                    wiringCount: 3,
                    temperatureDefinitionNumber: 72,
                    hartPvSensorDefinitionNumber: 123,
                    unit: SensorUnit.Kelvin,
                    upperRangeLimit: 250.0 + 273.15,
                    lowerRangeLimit: -60.0 + 273.15,
                    minimumSpan: 10,
                    filterLevels: m_RtdTwoAndThreeWireFilterLevels,
                    defaultFilterLevelIndex: m_RtdTwoAndThreeWireDefaultFilterLevelIndex
                )
                {
                    NormalWiringPicture = "CR330_RTD_3W",
                },
                new SensorType
                (
                    productType: "RTD",
                    units: "Ni 100 (a=0.006180)",
                    sensorDefinitionNumber: 44,
                    wiringCount: 4,
                    temperatureDefinitionNumber: 72,
                    hartPvSensorDefinitionNumber: 123,
                    unit: SensorUnit.Kelvin,
                    upperRangeLimit: 250.0 + 273.15,
                    lowerRangeLimit: -60.0 + 273.15,
                    minimumSpan: 10,
                    filterLevels: m_RtdFourWireFilterLevels,
                    defaultFilterLevelIndex: m_RtdFourWireDefaultFilterLevelIndex
                )
                {
                    NormalWiringPicture = "CR330_RTD_4W",
                },
                new SensorType
                (
                    productType: "RTD",
                    units: "Ni 1000 (a=0.006180)",
                    sensorDefinitionNumber: 52,
                    wiringCount: 2,
                    temperatureDefinitionNumber: 74,
                    hartPvSensorDefinitionNumber: 125,
                    unit: SensorUnit.Kelvin,
                    upperRangeLimit: 180.0 + 273.15,
                    lowerRangeLimit: -50.0 + 273.15,
                    minimumSpan: 10,
                    filterLevels: m_RtdTwoAndThreeWireFilterLevels,
                    defaultFilterLevelIndex: m_RtdTwoAndThreeWireDefaultFilterLevelIndex
                )
                {
                    IsWireResistanceConfigurable = true,
                    NormalWiringPicture = "CR330_RTD_2W",
                },
                new SensorType
                (
                    productType: "RTD",
                    units: "Ni 1000 (a=0.006180)",
                    sensorDefinitionNumber: 53,
                    wiringCount: 3,
                    temperatureDefinitionNumber: 74,
                    hartPvSensorDefinitionNumber: 125,
                    unit: SensorUnit.Kelvin,
                    upperRangeLimit: 180.0 + 273.15,
                    lowerRangeLimit: -50.0 + 273.15,
                    minimumSpan: 10,
                    filterLevels: m_RtdTwoAndThreeWireFilterLevels,
                    defaultFilterLevelIndex: m_RtdTwoAndThreeWireDefaultFilterLevelIndex
                )
                {
                    NormalWiringPicture = "CR330_RTD_3W",
                },
                new SensorType
                (
                    productType: "RTD",
                    units: "Ni 1000 (a=0.006180)",
                    sensorDefinitionNumber: 54,
                    wiringCount: 4,
                    temperatureDefinitionNumber: 74,
                    hartPvSensorDefinitionNumber: 125,
                    unit: SensorUnit.Kelvin,
                    upperRangeLimit: 180.0 + 273.15,
                    lowerRangeLimit: -50.0 + 273.15,
                    minimumSpan: 10,
                    filterLevels: m_RtdFourWireFilterLevels,
                    defaultFilterLevelIndex: m_RtdFourWireDefaultFilterLevelIndex
                )
                {
                    NormalWiringPicture = "CR330_RTD_4W",
                },
                new SensorType
                (
                    productType: "RTD",
                    units: "Pt X (a=0.003850)",
                    sensorDefinitionNumber: 62,
                    wiringCount: 2,
                    temperatureDefinitionNumber: 240,
                    hartPvSensorDefinitionNumber: 240,
                    unit: SensorUnit.Kelvin,
                    upperRangeLimit: 850.0 + 273.15,
                    lowerRangeLimit: -200.0 + 273.15,
                    minimumSpan: 10,
                    filterLevels: m_RtdTwoAndThreeWireFilterLevels,
                    defaultFilterLevelIndex: m_RtdTwoAndThreeWireDefaultFilterLevelIndex
                )
                {
                    IsPtXResistanceConfigurable = true,
                    IsWireResistanceConfigurable = true,
                    NormalWiringPicture = "CR330_RTD_2W",
                },
                new SensorType
                (
                    productType: "RTD",
                    units: "Pt X (a=0.003850)",
                    sensorDefinitionNumber: 63,
                    wiringCount: 3,
                    temperatureDefinitionNumber: 240,
                    hartPvSensorDefinitionNumber: 240,
                    unit: SensorUnit.Kelvin,
                    upperRangeLimit: 850.0 + 273.15,
                    lowerRangeLimit: -200.0 + 273.15,
                    minimumSpan: 10,
                    filterLevels: m_RtdTwoAndThreeWireFilterLevels,
                    defaultFilterLevelIndex: m_RtdTwoAndThreeWireDefaultFilterLevelIndex
                )
                {
                    IsPtXResistanceConfigurable = true,
                    NormalWiringPicture = "CR330_RTD_3W",
                },
                new SensorType
                (
                    productType: "RTD",
                    units: "Pt X (a=0.003850)",
                    sensorDefinitionNumber: 64,
                    wiringCount: 4,
                    temperatureDefinitionNumber: 240,
                    hartPvSensorDefinitionNumber: 240,
                    unit: SensorUnit.Kelvin,
                    upperRangeLimit: 850.0 + 273.15,
                    lowerRangeLimit: -200.0 + 273.15,
                    minimumSpan: 10,
                    filterLevels: m_RtdFourWireFilterLevels,
                    defaultFilterLevelIndex: m_RtdFourWireDefaultFilterLevelIndex
                )
                {
                    IsPtXResistanceConfigurable = true,
                    NormalWiringPicture = "CR330_RTD_4W",
                },

                new SensorType
                (
                    productType: "Other",
                    units: "Resistance, 0-2kΩ",
                    sensorDefinitionNumber: 2,
                    wiringCount: 2,
                    temperatureDefinitionNumber: 1,
                    hartPvSensorDefinitionNumber: 245,
                    unit: SensorUnit.Ohm,
                    upperRangeLimit: 2000,
                    lowerRangeLimit: 0,
                    minimumSpan: 10,
                    filterLevels: m_RtdTwoAndThreeWireFilterLevels,
                    defaultFilterLevelIndex: m_RtdTwoAndThreeWireDefaultFilterLevelIndex
                )
                {
                    IsWireResistanceConfigurable = true,
                    NormalWiringPicture = "CR330_RES_2W",
                },
                new SensorType
                (
                    productType: "Other",
                    units: "Resistance, 0-4kΩ",
                    sensorDefinitionNumber: 3,
                    wiringCount: 3,
                    temperatureDefinitionNumber: 1,
                    hartPvSensorDefinitionNumber: 245,
                    unit: SensorUnit.Ohm,
                    upperRangeLimit: 4000,
                    lowerRangeLimit: 0,
                    minimumSpan: 10,
                    filterLevels: m_RtdTwoAndThreeWireFilterLevels,
                    defaultFilterLevelIndex: m_RtdTwoAndThreeWireDefaultFilterLevelIndex
                )
                {
                    NormalWiringPicture = "CR330_RES_3W",
                },
                new SensorType
                (
                    productType: "Other",
                    units: "Resistance, 0-4kΩ",
                    sensorDefinitionNumber: 4,
                    wiringCount: 4,
                    temperatureDefinitionNumber: 1,
                    hartPvSensorDefinitionNumber: 245,
                    unit: SensorUnit.Ohm,
                    upperRangeLimit: 4000,
                    lowerRangeLimit: 0,
                    minimumSpan: 10,
                    filterLevels: m_RtdFourWireFilterLevels,
                    defaultFilterLevelIndex: m_RtdFourWireDefaultFilterLevelIndex
                )
                {
                    NormalWiringPicture = "CR330_RES_4W",
                },
                new SensorType
                (
                    productType: "Other",
                    units: "Millivolt, <= 100 mV",
                    sensorDefinitionNumber: 129,
                    wiringCount: 2,
                    temperatureDefinitionNumber: 129,
                    hartPvSensorDefinitionNumber: 243,
                    unit: SensorUnit.MilliVolt,
                    upperRangeLimit: 100.0,
                    lowerRangeLimit: -10.0,
                    minimumSpan: 2.0,
                    filterLevels: m_RtdFourWireFilterLevels,
                    defaultFilterLevelIndex: m_RtdFourWireDefaultFilterLevelIndex
                )
                {
                    NormalWiringPicture = "CR330_mV",
                },
                new SensorType
                (
                    productType: "Other",
                    units: "Volt, <= 1000 mV",
                    sensorDefinitionNumber: 130,
                    wiringCount: 2,
                    temperatureDefinitionNumber: 130,
                    hartPvSensorDefinitionNumber: 244,
                    unit: SensorUnit.Volt,
                    upperRangeLimit: 1.0,
                    lowerRangeLimit: -0.01,
                    minimumSpan: 0.02,
                    filterLevels: m_RtdFourWireFilterLevels,
                    defaultFilterLevelIndex: m_RtdFourWireDefaultFilterLevelIndex
                )
                {
                    NormalWiringPicture = "CR330_mV",
                },
                new SensorType
                (
                    productType: "Other",
                    units: "Internal Temperature Sensor",
                    sensorDefinitionNumber: 209,
                    wiringCount: 2,
                    temperatureDefinitionNumber: 246,
                    hartPvSensorDefinitionNumber: 0,
                    unit: SensorUnit.Kelvin,
                    upperRangeLimit: 85.0 + 273.15,
                    lowerRangeLimit: -40.0 + 273.15,
                    minimumSpan: 1,
                    filterLevels: m_RtdFourWireFilterLevels,
                    defaultFilterLevelIndex: m_RtdFourWireDefaultFilterLevelIndex
                ),

                new SensorType
                (
                    productType: "Thermocouple",
                    units: "T/C type B",
                    sensorDefinitionNumber: 131,
                    wiringCount: 2,
                    temperatureDefinitionNumber: 131,
                    hartPvSensorDefinitionNumber: 128,
                    unit: SensorUnit.Kelvin,
                    upperRangeLimit: 1800.0 + 273.15,
                    lowerRangeLimit: 400.0 + 273.15,
                    minimumSpan: 700,
                    filterLevels: m_TcFilterLevels,
                    defaultFilterLevelIndex: m_TcDefaultFilterLevelIndex
                )
                {
                    IsColdJunctionTemperatureConfigurable = true,
                    NormalWiringPicture = "CR330_TC",
                    AlternativeWiringPicture = "CR330_TC_Ext_CJC",
                    ColdJunctionTemperatureTypes = coldJunctionTemperatureTypes,
                },
                new SensorType
                (
                    productType: "Thermocouple",
                    units: "T/C type C",
                    sensorDefinitionNumber: 132,
                    wiringCount: 2,
                    temperatureDefinitionNumber: 132,
                    hartPvSensorDefinitionNumber: -1,
                    unit: SensorUnit.Kelvin,
                    upperRangeLimit: 2315.0 + 273.15,
                    lowerRangeLimit: 0.0 + 273.15,
                    minimumSpan: 200,
                    filterLevels: m_TcFilterLevels,
                    defaultFilterLevelIndex: m_TcDefaultFilterLevelIndex
                )
                {
                    IsColdJunctionTemperatureConfigurable = true,
                    NormalWiringPicture = "CR330_TC",
                    AlternativeWiringPicture = "CR330_TC_Ext_CJC",
                    ColdJunctionTemperatureTypes = coldJunctionTemperatureTypes,
                },
                new SensorType
                (
                    productType: "Thermocouple",
                    units: "T/C type D",
                    sensorDefinitionNumber: 133,
                    wiringCount: 2,
                    temperatureDefinitionNumber: 133,
                    hartPvSensorDefinitionNumber: -1,
                    unit: SensorUnit.Kelvin,
                    upperRangeLimit: 2315.0 + 273.15,
                    lowerRangeLimit: 0.0 + 273.15,
                    minimumSpan: 200,
                    filterLevels: m_TcFilterLevels,
                    defaultFilterLevelIndex: m_TcDefaultFilterLevelIndex
                )
                {
                    IsColdJunctionTemperatureConfigurable = true,
                    NormalWiringPicture = "CR330_TC",
                    AlternativeWiringPicture = "CR330_TC_Ext_CJC",
                    ColdJunctionTemperatureTypes = coldJunctionTemperatureTypes,
                },
                new SensorType
                (
                    productType: "Thermocouple",
                    units: "T/C type E",
                    sensorDefinitionNumber: 134,
                    wiringCount: 2,
                    temperatureDefinitionNumber: 134,
                    hartPvSensorDefinitionNumber: 131,
                    unit: SensorUnit.Kelvin,
                    upperRangeLimit: 1000.0 + 273.15,
                    lowerRangeLimit: -270.0 + 273.15,
                    minimumSpan: 50,
                    filterLevels: m_TcFilterLevels,
                    defaultFilterLevelIndex: m_TcDefaultFilterLevelIndex
                )
                {
                    IsColdJunctionTemperatureConfigurable = true,
                    NormalWiringPicture = "CR330_TC",
                    AlternativeWiringPicture = "CR330_TC_Ext_CJC",
                    ColdJunctionTemperatureTypes = coldJunctionTemperatureTypes,
                },
                new SensorType
                (
                    productType: "Thermocouple",
                    units: "T/C type J",
                    sensorDefinitionNumber: 136,
                    wiringCount: 2,
                    temperatureDefinitionNumber: 136,
                    hartPvSensorDefinitionNumber: 133,
                    unit: SensorUnit.Kelvin,
                    upperRangeLimit: 1200.0 + 273.15,
                    lowerRangeLimit: -210.0 + 273.15,
                    minimumSpan: 50,
                    filterLevels: m_TcFilterLevels,
                    defaultFilterLevelIndex: m_TcDefaultFilterLevelIndex
                )
                {
                    IsColdJunctionTemperatureConfigurable = true,
                    NormalWiringPicture = "CR330_TC",
                    AlternativeWiringPicture = "CR330_TC_Ext_CJC",
                    ColdJunctionTemperatureTypes = coldJunctionTemperatureTypes,
                },
                new SensorType
                (
                    productType: "Thermocouple",
                    units: "T/C type K",
                    sensorDefinitionNumber: 137,
                    wiringCount: 2,
                    temperatureDefinitionNumber: 137,
                    hartPvSensorDefinitionNumber: 134,
                    unit: SensorUnit.Kelvin,
                    upperRangeLimit: 1300.0 + 273.15,
                    lowerRangeLimit: -270.0 + 273.15,
                    minimumSpan: 50,
                    filterLevels: m_TcFilterLevels,
                    defaultFilterLevelIndex: m_TcDefaultFilterLevelIndex
                )
                {
                    IsColdJunctionTemperatureConfigurable = true,
                    NormalWiringPicture = "CR330_TC",
                    AlternativeWiringPicture = "CR330_TC_Ext_CJC",
                    ColdJunctionTemperatureTypes = coldJunctionTemperatureTypes,
                },
                new SensorType
                (
                    productType: "Thermocouple",
                    units: "T/C type N",
                    sensorDefinitionNumber: 138,
                    wiringCount: 2,
                    temperatureDefinitionNumber: 138,
                    hartPvSensorDefinitionNumber: 135,
                    unit: SensorUnit.Kelvin,
                    upperRangeLimit: 1300.0 + 273.15,
                    lowerRangeLimit: -270.0 + 273.15,
                    minimumSpan: 100,
                    filterLevels: m_TcFilterLevels,
                    defaultFilterLevelIndex: m_TcDefaultFilterLevelIndex
                )
                {
                    IsColdJunctionTemperatureConfigurable = true,
                    NormalWiringPicture = "CR330_TC",
                    AlternativeWiringPicture = "CR330_TC_Ext_CJC",
                    ColdJunctionTemperatureTypes = coldJunctionTemperatureTypes,
                },
                new SensorType
                (
                    productType: "Thermocouple",
                    units: "T/C type R",
                    sensorDefinitionNumber: 139,
                    wiringCount: 2,
                    temperatureDefinitionNumber: 139,
                    hartPvSensorDefinitionNumber: 136,
                    unit: SensorUnit.Kelvin,
                    upperRangeLimit: 1750.0 + 273.15,
                    lowerRangeLimit: -50.0 + 273.15,
                    minimumSpan: 300,
                    filterLevels: m_TcFilterLevels,
                    defaultFilterLevelIndex: m_TcDefaultFilterLevelIndex
                )
                {
                    IsColdJunctionTemperatureConfigurable = true,
                    NormalWiringPicture = "CR330_TC",
                    AlternativeWiringPicture = "CR330_TC_Ext_CJC",
                    ColdJunctionTemperatureTypes = coldJunctionTemperatureTypes,
                },
                new SensorType
                (
                    productType: "Thermocouple",
                    units: "T/C type S",
                    sensorDefinitionNumber: 140,
                    wiringCount: 2,
                    temperatureDefinitionNumber: 140,
                    hartPvSensorDefinitionNumber: 137,
                    unit: SensorUnit.Kelvin,
                    upperRangeLimit: 1750.0 + 273.15,
                    lowerRangeLimit: -50.0 + 273.15,
                    minimumSpan: 200,
                    filterLevels: m_TcFilterLevels,
                    defaultFilterLevelIndex: m_TcDefaultFilterLevelIndex
                )
                {
                    IsColdJunctionTemperatureConfigurable = true,
                    NormalWiringPicture = "CR330_TC",
                    AlternativeWiringPicture = "CR330_TC_Ext_CJC",
                    ColdJunctionTemperatureTypes = coldJunctionTemperatureTypes,
                },
                new SensorType
                (
                    productType: "Thermocouple",
                    units: "T/C type T",
                    sensorDefinitionNumber: 141,
                    wiringCount: 2,
                    temperatureDefinitionNumber: 141,
                    hartPvSensorDefinitionNumber: 138,
                    unit: SensorUnit.Kelvin,
                    upperRangeLimit: 400.0 + 273.15,
                    lowerRangeLimit: -270.0 + 273.15,
                    minimumSpan: 50,
                    filterLevels: m_TcFilterLevels,
                    defaultFilterLevelIndex: m_TcDefaultFilterLevelIndex
                )
                {
                    IsColdJunctionTemperatureConfigurable = true,
                    NormalWiringPicture = "CR330_TC",
                    AlternativeWiringPicture = "CR330_TC_Ext_CJC",
                    ColdJunctionTemperatureTypes = coldJunctionTemperatureTypes,
                },
            };
            // Error correction is the only feature this constructor turns on. Every other flag
            // assigned here is false, so this model drops features that the Transmitter330 and
            // Transmitter530 constructors leave at the base values.
            IsErrorCorrectionSupported = true;
            IsLoopVoltageSupported = false;
            // HART is off here, as in Transmitter330 and unlike Transmitter530. Every sensor entry
            // above still carries a hartPvSensorDefinitionNumber.
            IsHartSupported = false;
            IsCurrentLoopValueConfigurable = false;
            IsLoopVoltageSupported = false;
            IsAmbientTemperatureSupported = false;
            IsOperationHoursSupported = false;
        }

        /// <summary>
        /// XML DeviceInfo and text based bluetooth configuration string.
        /// </summary>
        public Transmitter230(string deviceInfo, string configuration, DeviceMetadata transmitterMetadata) : this(transmitterMetadata)
        {
            // Runs only after the chained constructor has filled SensorTypes and the flags. As a
            // result, anything InitializeDeviceInfo assigns to those members is not overwritten by
            // that fixed setup.
            InitializeDeviceInfo(deviceInfo);
            // Applied after the device info. Where both calls assign the same member, the value
            // from the configuration string is the one that remains.
            InitializeBluetoothConfiguration(configuration);
        }

        /// <summary>
        /// NFC
        /// </summary>
        public Transmitter230(INfcDeviceConfiguration configuration, DeviceMetadata transmitterMetadata) : this(transmitterMetadata)
        {
            // Takes a configuration object instead of strings. Like the string path, it is applied
            // only after this model's sensor list and flags have been set by the chained
            // constructor.
            InitializeNfcConfiguration(configuration);
        }

        #endregion
    }
}
