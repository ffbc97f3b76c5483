/*
 * Checks FormattedDoubleValidator's text conversion: values are shown multiplied by ScaleFactor,
 * entered text is divided back, and the decimal count limits what is accepted.
 */
using MineTra.Utilities;
using Xunit;

namespace MineTra.Tests
{
    public class FormattedDoubleValidatorTests
    {
        [Fact]
        public void EnteredTextIsScaledBackAndChecked()
        {
            var validator = new FormattedDoubleValidator(4) { ScaleFactor = 1e3 };

            Assert.Equal("3.9083", validator.ToString(0.0039083));
            // Surrounding spaces and a comma as the decimal separator are accepted; 3.9084 divided
            // by 1000 gives 0.0039084.
            Assert.True(validator.TryUpdate(" 3,9084 ", out double value));
            Assert.Equal(0.0039084, value, 12);
            Assert.True(validator.TryUpdate("-12", out value));
            Assert.Equal(-0.012, value, 12);
            Assert.False(validator.TryUpdate("3.90841", out _));
            Assert.False(validator.TryUpdate("1e3", out _));
            Assert.False(validator.TryUpdate(null, out _));
        }

        [Fact]
        public void UnchangedTextKeepsTheExactValueUntilReset()
        {
            var validator = new FormattedDoubleValidator(2);

            Assert.Equal("12.00", validator.ToString(12, fixedDecimals: true));
            Assert.Equal("1.23", validator.ToString(1.23456));
            // Retyping the shown text returns the exact value it came from, until Reset drops that
            // value.
            Assert.True(validator.TryUpdate("1.23", out double value));
            Assert.Equal(1.23456, value);

            validator.Reset();
            Assert.True(validator.TryUpdate("1.23", out value));
            Assert.Equal(1.23, value);
        }
    }
}
