/*
 * Converts temperatures among Kelvin, Celsius, Fahrenheit and Rankine. ConvertValue maps absolute
 * readings, so it applies both a scale and an offset. ConvertDifference maps a span between two
 * readings and applies only the 9/5 or 5/9 scale. Both methods are static and keep no state. They
 * throw when the source unit is none of the four and differs from the target.
 */
using System;

namespace MineTra.Utilities
{
    public class TemperatureConverter
    {
        public static double ConvertValue(double value, TemperatureUnit currentUnit, TemperatureUnit newUnit, bool round = false)
        {
            double conversionValue = value;
            // When both units are the same, the input comes back unchanged, or rounded if asked.
            // This happens before any unit check, so even an unknown unit passes here.
            if (currentUnit.Equals(newUnit))
            {
                if (round)
                {
                    return Math.Round(conversionValue);
                }

                return value;
            }

            if (currentUnit == TemperatureUnit.Kelvin)
            {
                if (newUnit == TemperatureUnit.Celcius)
                {
                    conversionValue = value - 273.15;
                }
                else if (newUnit == TemperatureUnit.Fahrenheit)
                {
                    // Example: 273.15 K times 9/5 gives 491.67, and subtracting 459.67 gives 32
                    // °F.
                    conversionValue = ((value * 9.0d) / 5.0d) - 459.67;
                }
                else if (newUnit == TemperatureUnit.Rankine)
                {
                    conversionValue = ((value * 9.0d) / 5.0d);
                }
            }
            else if (currentUnit == TemperatureUnit.Celcius)
            {
                if (newUnit == TemperatureUnit.Kelvin)
                {
                    conversionValue = value + 273.15;
                }
                else if (newUnit == TemperatureUnit.Fahrenheit)
                {
                    conversionValue = ((value * 9.0d) / 5.0d) + 32.0d;
                }
                else if (newUnit == TemperatureUnit.Rankine)
                {
                    // Example: 0 °C gives 0 times 9/5 plus 491.67, which is 491.67 °R.
                    conversionValue = ((value * 9.0d) / 5.0d) + 491.67;
                }
            }
            else if (currentUnit == TemperatureUnit.Fahrenheit)
            {
                if (newUnit == TemperatureUnit.Kelvin)
                {
                    // Example: 32 °F plus 459.67 gives 491.67, and times 5/9 that is 273.15 K.
                    conversionValue = ((value + 459.67) * 5.0d) / 9.0d;
                }
                else if (newUnit == TemperatureUnit.Celcius)
                {
                    conversionValue = ((value - 32.0d) * 5.0d) / 9.0d;
                }
                else if (newUnit == TemperatureUnit.Rankine)
                {
                    conversionValue = value + 459.67;
                }
            }
            else if (currentUnit == TemperatureUnit.Rankine)
            {
                if (newUnit == TemperatureUnit.Kelvin)
                {
                    conversionValue = (value * 5.0d) / 9.0d;
                }
                else if (newUnit == TemperatureUnit.Celcius)
                {
                    conversionValue = ((value - 491.67) * 5.0d) / 9.0d;
                }
                else if (newUnit == TemperatureUnit.Fahrenheit)
                {
                    conversionValue = value - 459.67;
                }
            }
            else
            {
                // Only a source unit outside the four lands here. A known source with an unmatched
                // target leaves conversionValue equal to the input.
                throw new Exception("Unknown temperature unit.");
            }

            if (round)
            {
                // Math.Round rounds midpoints to the nearest even number by default, so 2.5
                // becomes 2 and 3.5 becomes 4.
                return Math.Round(conversionValue);
            }

            return conversionValue;
        }

        /// <summary>
        /// Converts only the numeric values, i.e. no offsets are applied
        /// </summary>
        public static double ConvertDifference(double value, TemperatureUnit currentUnit, TemperatureUnit newUnit)
        {
            if (newUnit == currentUnit)
            {
                return value;
            }

            // Kelvin and Celsius degrees have the same size, as do Fahrenheit and Rankine, so only
            // crossing between the two pairs rescales. For example, a 10 K span becomes 18 °F.
            if (currentUnit == TemperatureUnit.Kelvin || currentUnit == TemperatureUnit.Celcius)
            {
                if (newUnit == TemperatureUnit.Kelvin || newUnit == TemperatureUnit.Celcius)
                {
                    return value;
                }

                if (newUnit == TemperatureUnit.Fahrenheit || newUnit == TemperatureUnit.Rankine)
                {
                    return (value * 9.0d) / 5.0d;
                }
            }
            else if (currentUnit == TemperatureUnit.Fahrenheit || currentUnit == TemperatureUnit.Rankine)
            {
                if (newUnit == TemperatureUnit.Kelvin || newUnit == TemperatureUnit.Celcius)
                {
                    return (value * 5.0d) / 9.0d;
                }

                if (newUnit == TemperatureUnit.Fahrenheit || newUnit == TemperatureUnit.Rankine)
                {
                    return value;
                }
            }
            else
            {
                throw new Exception("Unknown temperature unit.");
            }

            // This is reached when the source unit is known but the target is in neither pair. It
            // yields 0, not the input value as ConvertValue does.
            return 0;
        }
    }
}
