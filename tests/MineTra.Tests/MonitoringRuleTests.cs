/*
 * Checks the monitoring rules without a phone: StatsCollector on three samples, and
 * GetMonitoringDataFromLog on log replies built from fields joined by Rs.
 */
using MineTra.Services;
using MineTra.Transmitters;
using MineTra.Utilities;
using Xunit;

namespace MineTra.Tests
{
    /// <summary>
    /// The rules monitoring rests on: the statistics of the samples and the values parsed from a
    /// log reply (fields: 4 the value, from 8 triples of variable number, unit, value).
    /// </summary>
    public class MonitoringRuleTests
    {
        private const char Rs = (char)0x1E;

        private static MonitoringData Parse(string apiVersion, params string[] fields)
        {
            var data = new MonitoringData();
            // The manufacture id is only the interface's constructor argument, and each reply is
            // parsed into a fresh MonitoringData.
            new BluetoothCommandInterfaceGeneric("SC2001").GetMonitoringDataFromLog(data, apiVersion, string.Join(Rs, fields));
            return data;
        }

        [Fact]
        public void StatisticsFollowTheSamples()
        {
            var statistics = new StatsCollector();
            // Mean is null until a sample arrives.
            Assert.Null(statistics.Mean);
            foreach (var sample in new[] { 2.0, 5.0, -1.0 })
            {
                statistics.AddSample(sample);
            }
            // Samples 2, 5 and -1 give a min of -1, a max of 5, a mean of 6 / 3 = 2 and a count of
            // 3.
            Assert.Equal((-1.0, 5.0, 2.0, 3), (statistics.Min, statistics.Max, statistics.Mean, statistics.SampleCount));
        }

        [Fact]
        public void LogValueIsThousandthsOnApi1AndAFloatLaterWithTheLoopCurrentFromVariable0()
        {
            // In both replies the loop current is taken from the triple whose variable number is
            // 00; the old reply's first triple, with variable 01, is passed over.
            var old = Parse("1.0", "01", "0", "00", "00", "0000C350", "00", "00", "01", "01", "00", "1234", "00", "00", "3A98");
            var current = Parse("2.1", "01", "0", "00", "00", HexConverter.ConvertSingle(323.15f), "00", "00", "01", "00", "00", "2EE0");
            Assert.Equal((50.0, 15.0), (old.Data.Value, old.Current.Value));
            Assert.Equal(323.15, current.Data.Value, 4);
            Assert.Equal(12.0, current.Current);
        }

        [Fact]
        public void LogWithoutLoopCurrentGivesZeroAndAShortLogNothing()
        {
            // The only triple has variable 05, so no loop current is found and 0 is reported.
            Assert.Equal(0.0, Parse("2.1", "01", "0", "00", "00", "00000000", "00", "00", "01", "05", "00", "2EE0").Current);
            // With fields 0 to 4 only and no triples, Data stays null.
            Assert.Null(Parse("2.1", "01", "0", "00", "00", "00000000").Data);
        }
    }
}
