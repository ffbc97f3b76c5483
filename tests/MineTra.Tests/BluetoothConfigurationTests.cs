/*
 * Round-trips a transmitter configuration through its Bluetooth text form. One TransmitterBase is
 * filled with non-default values, and its GetBluetoothConfiguration text is appended to identity
 * fields joined by the same separator. A second TransmitterBase, built from the same metadata,
 * parses the whole string with InitializeBluetoothConfiguration. The assertions group fields into
 * tuples, so one mismatch reports the whole group.
 */
using MineTra.Transmitters;
using MineTra.Utilities;
using Xunit;

namespace MineTra.Tests
{
    public class BluetoothConfigurationTests
    {
        [Fact]
        public void TransmitterConfigurationIsReadBackFromItsFields()
        {
            var metadata = new DeviceMetadata { ManufactureIds = new[] { "SC2001" }, SubCategories = new DeviceMetadataSubCategory[0] };
            var written = new TransmitterBase(metadata)
            {
                Unit = TemperatureUnit.Fahrenheit,
                SensorType = 0x89,
                RangeLower = 300.5,
                RangeUpper = 1000.25,
                ColdJunctionTemperatureType = ColdJunctionTemperatureType.Fixed,
                FixedColdJunctionTemperature = 293.15,
                SpanLowCurrentLoopValue = 20,
                SpanHighCurrentLoopValue = 4,
                SensorShortCircuit = ErrorIndication.DownScale,
                IsErrorCorrectionEnabled = true,
                ErrorCorrectionMeasuredUpper = 900,
                ErrorCorrectionUpper = -1.5,
                HartLongTag = "LONG TAG 7",
                IsHartFixedCurrentMode = true,
                HartPollingAddress = 5
            };
            // FilterLevel is chosen from this instance's own FilterLevels, so it is set after the
            // initializer; index 6 needs at least seven levels there.
            written.FilterLevel = written.FilterLevels[6];
            string separator = Transmitter.ConfigurationSeperator.ToString();
            // These are the identity fields the parser expects ahead of the configuration. Product
            // id, serial number, operating hours, counter and tag are asserted from them, not from
            // the written transmitter.
            string identity = string.Join(separator, "PR-330", "A1", "SN-0042", "PO-1", "1.2.3", "00", "0000002A",
                "00000064", "0113", "0150", "18", "0000000C", "TT-101", "MESSAGE", "DESC", "JD");

            var read = new TransmitterBase(metadata);
            read.InitializeBluetoothConfiguration(identity + separator + written.GetBluetoothConfiguration());

            Assert.Equal(("PR-330", "SN-0042", 100L, 12L), (read.ProductId, read.SerialNumber, read.OperationalHours, read.ConfigurationCounter));
            Assert.Equal(("TT-101", written.ConfigurationDate), (read.Tag, read.ConfigurationDate));
            Assert.Equal((TemperatureUnit.Fahrenheit, (byte)0x89, written.FilterLevel), (read.Unit, read.SensorType, read.FilterLevel));
            // The span values 20 and 4 are descending and are expected back in that order, not
            // sorted.
            Assert.Equal((300.5, 1000.25, 20.0, 4.0), (read.RangeLower, read.RangeUpper, read.SpanLowCurrentLoopValue, read.SpanHighCurrentLoopValue));
            Assert.Equal((ColdJunctionTemperatureType.Fixed, 293.15), (read.ColdJunctionTemperatureType, read.FixedColdJunctionTemperature));
            // SensorBreak is never set on the written side, yet UpScale is expected for it after
            // the round trip.
            Assert.Equal((ErrorIndication.DownScale, ErrorIndication.UpScale), (read.SensorShortCircuit, read.SensorBreak));
            Assert.Equal((true, 900.0, -1.5), (read.IsErrorCorrectionEnabled, read.ErrorCorrectionMeasuredUpper, read.ErrorCorrectionUpper));
            Assert.Equal(("LONG TAG 7", true, (ushort)5), (read.HartLongTag, read.IsHartFixedCurrentMode, read.HartPollingAddress));
        }
    }
}
