using System.Linq;
using MineTra.Transmitters;
using Xunit;

namespace MineTra.Tests
{
    public class SensorTypeTests
    {
        [Fact]
        public void RangeMustStayWithinTheLimitsAndSpanAtLeastTheMinimum()
        {
            // Pt 100 3-wire: -200 to 850 °C (in K), minimum span 10.
            var sensor = new TransmitterBase().SensorTypes.First(type => type.Type == 0x0D);

            Assert.True(sensor.IsRangeLowerValid(sensor.LowerLimit - 0.05, 300));
            Assert.False(sensor.IsRangeLowerValid(sensor.LowerLimit - 0.2, 300));
            Assert.True(sensor.IsRangeUpperValid(300, sensor.UpperLimit + 0.05));
            Assert.False(sensor.IsRangeUpperValid(300, sensor.UpperLimit + 0.2));
            Assert.True(sensor.IsRangeUpperValid(300, 310));
            Assert.False(sensor.IsRangeUpperValid(300, 309.9));
            Assert.False(sensor.IsRangeLowerValid(300.1, 310));
        }
    }
}
