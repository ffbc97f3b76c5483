/*
 * Checks every ordered pair of the four temperature units, both for absolute values and for
 * differences, which need separate methods because only values carry a zero offset.
 */
using MineTra.Utilities;
using Xunit;

namespace MineTra.Tests
{
    public class TemperatureConverterTests
    {
        [Fact]
        public void ConvertsBetweenEveryPairOfUnits()
        {
            // 100 °C and a 10 K step in each unit, indexed by TemperatureUnit.
            var boiling = new[] { 373.15, 100.0, 212.0, 671.67 };
            // A 10 K step is 18 degrees Fahrenheit or Rankine, as those degrees are 5/9 kelvin.
            var step = new[] { 10.0, 10.0, 18.0, 18.0 };
            var units = new[] { TemperatureUnit.Kelvin, TemperatureUnit.Celcius, TemperatureUnit.Fahrenheit, TemperatureUnit.Rankine };

            foreach (var from in units)
            {
                foreach (var to in units)
                {
                    Assert.Equal(boiling[(int)to], TemperatureConverter.ConvertValue(boiling[(int)from], from, to), 9);
                    Assert.Equal(step[(int)to], TemperatureConverter.ConvertDifference(step[(int)from], from, to), 9);
                }
            }
        }
    }
}
