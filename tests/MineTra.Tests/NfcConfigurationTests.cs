/*
 * Round-trips NFC configuration images for an SC2001 transmitter and an SC1805 indicator. Each
 * test builds the device's write image, appends a factory block made by the helpers below, parses
 * the joined bytes and compares the header, user and factory fields. The same images are then
 * changed by one bit at a time. The parser must then reject the user or factory block by its CRC
 * with an InvalidOperationException and a fixed message.
 */
using System;
using System.Globalization;
using MineTra.Devices.Indicators.SC1805;
using MineTra.Indicators;
using MineTra.Indicators.SC1805;
using MineTra.Transmitters;
using MineTra.Transmitters.Nfc;
using MineTra.Utilities;
using Xunit;

namespace MineTra.Tests
{
    public class NfcConfigurationTests
    {
        /// <summary>
        /// Used by both the written and the read-back transmitter. Its ProductId equals the one
        /// FactoryBlockSC2001 writes, so the ProductId assertion holds whichever of the two
        /// supplies it.
        /// </summary>
        private static readonly DeviceMetadata Metadata = new DeviceMetadata
        {
            ManufactureIds = new[] { "SC2001" },
            ProductId = "PR-330",
            SubCategories = new DeviceMetadataSubCategory[0]
        };

        [Fact]
        public void TransmitterImageIsReadBackWithHeaderUserAndFactoryBlocks()
        {
            // FilterLevel and SensorShortCircuit are left at their defaults. The asserts compare
            // FilterLevel with this object's own value and expect SensorShortCircuit to read back
            // as UpScale.
            var written = new TransmitterBase(Metadata)
            {
                Tag = "TT-101",
                Message = "BOILER FEED",
                Descriptor = "LINE 4",
                UserSign = "jd",
                SensorType = 0x0E,
                RangeLower = 250.5,
                RangeUpper = 400.25,
                WireResistance = 1.25,
                SensorBreak = ErrorIndication.DownScale,
                IsErrorCorrectionEnabled = true,
                ErrorCorrectionLower = 0.5
            };
            var configuration = written.GetNfcConfigurationForWrite();
            // Puts the command and the old and new passwords into the header, and the parsed
            // header must give them back unchanged.
            configuration.SetWriteCommand("1234", "5678");
            // The parser expects the factory block right after the write image, so the order of
            // the two arrays matters.
            byte[] image = BufferUtil.Concat(configuration.ToArray(), FactoryBlockSC2001());

            var read = new NfcTransmitterConfiguration(image);
            var transmitter = new TransmitterBase(Metadata);
            transmitter.InitializeNfcConfiguration(read);

            Assert.Equal(ConfigurationHeader.WriteCommand, read.Header.Command);
            Assert.Equal("1234", read.Header.OldPassword);
            Assert.Equal("5678", read.Header.NewPassword);
            Assert.Equal(("TT-101", "BOILER FEED", "LINE 4", "jd"), (transmitter.Tag, transmitter.Message, transmitter.Descriptor, transmitter.UserSign));
            // The configuration date is compared with the current UTC time in
            // Transmitter.DateFormat, so the read-back date must be the time of this run at that
            // format's resolution.
            Assert.Equal(DateTime.UtcNow.ToString(Transmitter.DateFormat, CultureInfo.InvariantCulture), transmitter.ConfigurationDate);
            Assert.Equal(((byte)0x0E, 250.5, 400.25, 1.25), (transmitter.SensorType, transmitter.RangeLower, transmitter.RangeUpper, transmitter.WireResistance));
            Assert.Equal(written.FilterLevel, transmitter.FilterLevel);
            Assert.Equal((ErrorIndication.DownScale, ErrorIndication.UpScale), (transmitter.SensorBreak, transmitter.SensorShortCircuit));
            Assert.Equal((true, 0.5), (transmitter.IsErrorCorrectionEnabled, transmitter.ErrorCorrectionLower));
            Assert.Equal(("PR-330", "SN-0042", "A1"), (transmitter.ProductId, transmitter.SerialNumber, transmitter.HardwareVersion));
        }

        [Fact]
        public void TransmitterImageWithACorruptUserOrFactoryBlockFailsItsCrc()
        {
            var configuration = new TransmitterBase(Metadata).GetNfcConfigurationForWrite();
            byte[] image = BufferUtil.Concat(configuration.ToArray(), FactoryBlockSC2001());
            // Byte 60 lies in the user block, so flipping its lowest bit must give the user CRC
            // message.
            image[60] ^= 0x01;

            var exception = Assert.Throws<InvalidOperationException>(() => new NfcTransmitterConfiguration(image));
            Assert.Equal("User CRC incorrect", exception.Message);

            // Flips the bit back so the user CRC passes again. It then flips the top bit of the
            // byte 20 from the end, inside the 188-byte factory block, so only the factory check
            // fails.
            image[60] ^= 0x01;
            image[image.Length - 20] ^= 0x80;
            exception = Assert.Throws<InvalidOperationException>(() => new NfcTransmitterConfiguration(image));
            Assert.Equal("Factory CRC incorrect", exception.Message);
        }

        [Fact]
        public void IndicatorImageIsReadBackWithHeaderUserAndFactoryBlocks()
        {
            var written = new IndicatorSC1805(new DeviceMetadata())
            {
                Tag = "AB12",
                Message = "TANK 3 LEVEL",
                UserSign = "JD",
                SpanHigh = 1500,
                SpanLow = -250,
                Decimals = 1,
                BackLightMode = BackLightMode.BacklightOn,
                FilterLevelIndex = 3
            };
            // The indicator's write image is followed by its 164-byte factory block and read back
            // through NfcConfiguration.
            byte[] image = BufferUtil.Concat(written.GetNfcConfigurationForWrite().ToArray(), FactoryBlockSC1805());

            var indicator = new IndicatorSC1805(new NfcConfiguration(image), new DeviceMetadata());

            Assert.Equal(("AB12", "TANK 3 LEVEL", "JD"), (indicator.Tag, indicator.Message, indicator.UserSign));
            // SpanHigh and SpanLow come back as text scaled by Decimals: with Decimals 1, 1500
            // becomes "150.0" and -250 becomes "-25.0".
            Assert.Equal(("-25.0", "150.0"), (indicator.RangeLower, indicator.RangeUpper));
            Assert.Equal((BackLightMode.BacklightOn, (byte)3), (indicator.BackLightMode, indicator.FilterLevelIndex));
            // The metadata given here is empty, and SC1805-1, SN-7 and 2.1 are the strings
            // FactoryBlockSC1805 writes, so these values are read from the factory block.
            Assert.Equal(("SC1805-1", "SN-7", "2.1"), (indicator.ProductId, indicator.SerialNumber, indicator.FirmwareVersion));

            image[image.Length - 20] ^= 0x80;
            var exception = Assert.Throws<InvalidOperationException>(() => new NfcConfiguration(image));
            Assert.Equal("Factory CRC incorrect", exception.Message);
        }

        /// <summary>
        /// A factory block as FactoryConfigSC2001 reads it (188 bytes with its CRC).
        /// </summary>
        private static byte[] FactoryBlockSC2001()
        {
            using (var writer = new ByteWriter())
            {
                // Every field lies in one CRC section. The fields take 4 + 2 + 9 + 11 + 2 + 16 =
                // 44 bytes, and the padding adds 188 - 44 - 4 = 140 to make 184. The 4-byte CRC
                // from EndCrcSection then brings the block to the 188 written as its length.
                writer.BeginCrcSection();
                writer.WriteUint32(7);
                writer.WriteUint16(188);
                writer.WriteBytes(0x00, 9);
                writer.WriteASCIIString("PR-330", 11);
                writer.WriteASCIIString("A1", 2);
                writer.WriteASCIIString("SN-0042", 16);
                writer.WriteBytes(0x00, 188 - 44 - 4);
                writer.EndCrcSection();
                return writer.ToArray();
            }
        }

        /// <summary>
        /// A factory block as IndicatorSC1805.NfcFactoryConfig reads it (164 bytes with its CRC).
        /// </summary>
        private static byte[] FactoryBlockSC1805()
        {
            using (var writer = new ByteWriter())
            {
                // Fields and padding total 15 + 11 + 2 + 16 + 23 + 11 + 82 = 160 bytes, and the
                // 4-byte CRC makes the block 164 bytes long.
                writer.BeginCrcSection();
                writer.WriteBytes(0x00, 15);
                writer.WriteASCIIString("SC1805-1", 11);
                writer.WriteASCIIString("B", 2);
                writer.WriteASCIIString("SN-7", 16);
                writer.WriteBytes(0x00, 23);
                writer.WriteASCIIString("2.1", 11);
                writer.WriteBytes(0x00, 82);
                writer.EndCrcSection();
                return writer.ToArray();
            }
        }
    }
}
