/*
 * Describes one sensor type: its limits, minimum span, filter levels and wiring pictures, plus its
 * unit handling. The private SensorUnit picks the branch in every conversion. Temperatures go
 * through TemperatureConverter between Kelvin or Celsius and the display unit, volts are shown and
 * edited as millivolts, and ohm, percent and millivolt pass through unchanged. ConvertToUnit and
 * ConvertFromUnit undo each other for the handled units. The range checks compare values against
 * the limits directly, with a 0.1 tolerance.
 */
using System;
using System.Linq;
using MineTra.Utilities;

namespace MineTra.Transmitters
{
    public class SensorType
    {
        /// <summary>
        /// This tolerance widens only the lower and upper limits in the range checks, never the
        /// minimum span.
        /// </summary>
        readonly double ValidationEpsilon = 0.1;

        public SensorType(
            string group, string name, 
            byte type, 
            int wires, 
            int hart,
            int profibus,
            SensorUnit unit, double upperLimit, double lowerLimit, double minSpan,
            double[] filterLevels, int defaultFilterLevelIndex)
        {
            Group = group;
            Name = name;
            Type = type;
            Wires = wires;

            Hart = hart;
            Profibus = profibus;

            Unit = unit;

            LowerLimit = lowerLimit;
            UpperLimit = upperLimit;
            MinSpan = minSpan;

            FilterLevels = filterLevels;
            DefaultFilterLevelIndex = defaultFilterLevelIndex;

            // Every cold junction temperature type is offered by default; the internal setter lets
            // code in the same assembly narrow the list.
            ColdJunctionTemperatureTypes = Enum.GetValues(typeof(ColdJunctionTemperatureType)).OfType<ColdJunctionTemperatureType>().ToArray();
        }

        /// <summary>
        /// The same constructor with the argument names the Transmitter230 table uses.
        /// </summary>
        public SensorType(
            string productType, string units, int sensorDefinitionNumber, int wiringCount,
            int temperatureDefinitionNumber, int hartPvSensorDefinitionNumber,
            SensorUnit unit, double upperRangeLimit, double lowerRangeLimit, double minimumSpan,
            double[] filterLevels, int defaultFilterLevelIndex)
            : this(productType, units, (byte)sensorDefinitionNumber, wiringCount, temperatureDefinitionNumber,
                hartPvSensorDefinitionNumber, unit, upperRangeLimit, lowerRangeLimit, minimumSpan, filterLevels,
                defaultFilterLevelIndex)
        {
        }

        public string Group { get; set; }

        public string Name { get; set; }

        public byte Type { get; set; }

        public int Wires { get; set; }

        /// <summary>
        /// Hart and Profibus are private and set only by the constructor.
        /// </summary>
        int Hart { get; set; }

        int Profibus { get; set; }

        /// <summary>
        /// Unit is private and chooses the branch in each conversion and formatting method below.
        /// </summary>
        SensorUnit Unit { get; set; }

        public double UpperLimit { get; set; }

        public double LowerLimit { get; set; }

        public double MinSpan { get; set; }

        public double[] FilterLevels { get; set; }

        public int DefaultFilterLevelIndex { get; set; }

        /// <summary>
        /// FilterLevels is indexed directly, so an index outside the array throws.
        /// </summary>
        public double DefaultFilterLevel { get { return FilterLevels[DefaultFilterLevelIndex]; } }

        public string NormalWiringPicture { get; set; }

        public string AlternativeWiringPicture { get; set; }

        public ColdJunctionTemperatureType[] ColdJunctionTemperatureTypes { get; internal set;}

        public bool IsColdJunctionTemperatureConfigurable { get; internal set;}

        public bool IsPtXResistanceConfigurable { get; internal set; }

        public bool IsWireResistanceConfigurable { get; internal set; }

        public bool IsCallendarVanDusenConfigurable { get; internal set; }

        public string GetWiringPicture(ColdJunctionTemperatureType coldJunctionTemperatureType)
        {
            // The alternative picture is used only when the cold junction is configurable and set
            // to External.
            if ((IsColdJunctionTemperatureConfigurable) && (coldJunctionTemperatureType == ColdJunctionTemperatureType.External))
                return AlternativeWiringPicture;
            return NormalWiringPicture;
        }
        public string FormatMinSpan(TemperatureUnit currentTemperatureUnit)
        {
            // A span is a difference, so Celsius or Kelvin spans become Fahrenheit by 9/5 alone,
            // without the 32 offset: a span of 10 shows as "18". Kelvin and Celsius spans are
            // equal, so any other display unit shows the span unchanged.
            switch (Unit)
            {
                case SensorUnit.Kelvin:
                case SensorUnit.Celsius:
                    if (currentTemperatureUnit == TemperatureUnit.Fahrenheit)
                        return string.Format("{0:N0}", MinSpan * 9 / 5);

                    return string.Format("{0:N0}", MinSpan);

                case SensorUnit.Ohm:
                case SensorUnit.Percent:
                    return string.Format("{0:N0}", MinSpan);

                // Volt spans are shown in millivolts, matching UnitDisplayName: 0.5 shows as
                // "500".
                case SensorUnit.Volt:
                    return string.Format("{0:N0}", MinSpan * 1000);

                case SensorUnit.MilliVolt:
                    return string.Format("{0:N0}", MinSpan);
            }

            // Unhandled units give "0"; N0 formats with no decimals and with the current culture's
            // group separators.
            return "0";
        }

        public string FormatValue(double value, TemperatureUnit currentTemperatureUnit)
        {
            // Values are absolute readings, so temperatures go through TemperatureConverter rather
            // than the plain 9/5 scaling used for spans.
            switch (Unit)
            {
                case SensorUnit.Kelvin:
                    return string.Format("{0:N0}", TemperatureConverter.ConvertValue(value,
                                                                                     TemperatureUnit.Kelvin,
                                                                                     currentTemperatureUnit));
                case SensorUnit.Celsius:
                    return string.Format("{0:N0}", TemperatureConverter.ConvertValue(value,
                                                                                     TemperatureUnit.Celcius,
                                                                                     currentTemperatureUnit));

                case SensorUnit.Ohm:
                case SensorUnit.Percent:
                    return string.Format("{0:N0}", value);

                case SensorUnit.Volt:
                    return string.Format("{0:N0}", value * 1000);

                case SensorUnit.MilliVolt:
                    return string.Format("{0:N0}", value);
            }

            return "0";
        }

        public double ConvertToUnit(double value, TemperatureUnit newTemperatureUnit)
        {
            // Volt readings are scaled up to millivolts, and any unit not listed returns 0.
            switch (Unit)
            {
                case SensorUnit.Kelvin:
                    return TemperatureConverter.ConvertValue(value,
                                                                TemperatureUnit.Kelvin,
                                                                newTemperatureUnit);
                case SensorUnit.Celsius:
                    return TemperatureConverter.ConvertValue(value,
                                                                TemperatureUnit.Celcius,
                                                                newTemperatureUnit);
                case SensorUnit.Ohm:
                case SensorUnit.MilliVolt:
                case SensorUnit.Percent:
                    return value;
                case SensorUnit.Volt:
                    return value * 1000;
            }

            return 0;
        }

        public double ConvertFromUnit(double value, TemperatureUnit currentTemperatureUnit)
        {
            // Temperatures convert from the display unit back to the sensor's unit, and millivolts
            // return to volts. Ohm, millivolt, percent and unlisted units pass through unchanged.
            switch (Unit)
            {
                case SensorUnit.Kelvin:
                    return TemperatureConverter.ConvertValue(value,
                                                                currentTemperatureUnit,
                                                                TemperatureUnit.Kelvin);
                case SensorUnit.Celsius:
                    return TemperatureConverter.ConvertValue(value,
                                                                currentTemperatureUnit,
                                                                TemperatureUnit.Celcius);
                case SensorUnit.Volt:
                    return value / 1000;
            }

            return value;
        }

        public string UnitDisplayName(TemperatureUnit currentTemperatureUnit)
        {
            switch (Unit)
            {
                case SensorUnit.Kelvin:
                case SensorUnit.Celsius:
                    switch (currentTemperatureUnit)
                    {
                        case TemperatureUnit.Celcius:
                            return "°C";

                        case TemperatureUnit.Kelvin:
                            return "K";

                        case TemperatureUnit.Fahrenheit:
                            return "°F";

                    }
                    // A temperature sensor with an unmatched display unit falls through to the
                    // empty string.
                    break;

                case SensorUnit.Ohm:
                    return "Ω";
                case SensorUnit.Percent:
                    return "%";

                // Volt and MilliVolt both display "mV" because volt values are scaled by 1000 for
                // display.
                case SensorUnit.Volt:
                case SensorUnit.MilliVolt:
                    return "mV";
            }

            return string.Empty;
        }

        public bool IsRangeLowerValid(double rangeLower, double rangeUpper)
        {
            // The lower value may sit up to 0.1 below LowerLimit, but the span has no tolerance.
            // With LowerLimit -200 and MinSpan 10, the range -200.05 to -190 passes, while a lower
            // value of -200.2 or an upper value of -195 fails.
            if (rangeLower < (LowerLimit - ValidationEpsilon))
                return false;

            if ((rangeUpper - rangeLower) < MinSpan)
                return false;

            return true;
        }

        public bool IsRangeUpperValid(double rangeLower, double rangeUpper)
        {
            // This mirrors the lower check: only UpperLimit gets the 0.1 allowance, and the span
            // rule is the same.
            if (rangeUpper > (UpperLimit + ValidationEpsilon))
                return false;

            if ((rangeUpper - rangeLower) < MinSpan)
                return false;

            return true;
        }
    }
}
