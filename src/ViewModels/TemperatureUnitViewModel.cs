/*
 * Wraps a TemperatureUnit with its display symbol. GetDisplayName turns a unit into "K", "°C",
 * "°F" or "°R", and the string constructor accepts exactly those four symbols, so a symbol from
 * GetDisplayName maps back to the same unit.
 */
using MineTra.Utilities;
namespace MineTra.ViewModels
{
    public class TemperatureUnitViewModel
    {
        public TemperatureUnit Unit { get; set; }

        /// <summary>
        /// Any other string, including one differing only in case or spacing, leaves Unit at the
        /// enum's default value.
        /// </summary>
        public TemperatureUnitViewModel(string unit)
        {
            if (unit == "K")
            {
                Unit = TemperatureUnit.Kelvin;
            }
            else if (unit == "°C")
            {
                Unit = TemperatureUnit.Celcius;
            }
            else if (unit == "°F")
            {
                Unit = TemperatureUnit.Fahrenheit;
            }
            else if (unit == "°R")
            {
                Unit = TemperatureUnit.Rankine;
            }
        }

        public TemperatureUnitViewModel(TemperatureUnit unit)
        {
            Unit = unit;
        }

        public string DisplayName => GetDisplayName(Unit);

        public override string ToString()
        {
            return GetDisplayName(Unit);
        }

        public static string GetDisplayName(TemperatureUnit unit)
        {
            if (unit == TemperatureUnit.Kelvin)
            {
                return "K";
            }
            else if (unit == TemperatureUnit.Celcius)
            {
                return "°C";
            }
            else if (unit == TemperatureUnit.Fahrenheit)
            {
                return "°F";
            }
            else if (unit == TemperatureUnit.Rankine)
            {
                return "°R";
            }

            // Units other than the four listed show as "?".
            return "?";
        }
    }
}
