/*
 * Checks six-bit text packing: four characters fill three bytes, lower case reads back as upper
 * case, and characters outside the set are refused.
 */
using MineTra.Utilities;
using Xunit;

namespace MineTra.Tests
{
    public class StringUtilsTests
    {
        [Fact]
        public void PacksFourCharactersIntoThreeBytesAndBack()
        {
            Assert.Equal(new byte[] { 0x04, 0x20, 0xC4 }, StringUtils.ToPackedAscii("abcd", 4));

            byte[] packed = StringUtils.ToPackedAscii("tt-101", 8);

            // The size comes from the second argument, not the text: 8 × 6 bits = 6 bytes.
            Assert.Equal(6, packed.Length);
            Assert.Equal("TT-101", StringUtils.FromPackedAscii(packed));
        }

        [Fact]
        public void OnlyTheSixBitCharacterSetIsPackable()
        {
            Assert.True(StringUtils.IsPackedAscii("Tank [3] @ 50%", 16));
            Assert.False(StringUtils.IsPackedAscii("tank~3", 8));
            Assert.False(StringUtils.IsPackedAscii("Tänk", 8));
        }
    }
}
