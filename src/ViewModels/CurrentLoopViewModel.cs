using System.Globalization;

namespace MineTra.ViewModels
{
    /// <summary>
    /// A loop-current output span, from the current at the range's lower end to the one at its
    /// upper end; 20 to 4 mA is the inverted output.
    /// </summary>
    public class CurrentLoopViewModel
    {
        public CurrentLoopViewModel(double spanLeftCurrentLoopValue, double spanRightCurrentLoopValue)
        {
            SpanLeftCurrentLoopValue = spanLeftCurrentLoopValue;
            SpanRightCurrentLoopValue = spanRightCurrentLoopValue;
        }

        /// <summary>
        /// mA at the range's lower end.
        /// </summary>
        public double SpanLeftCurrentLoopValue { get; private set; }

        /// <summary>
        /// mA at the range's upper end.
        /// </summary>
        public double SpanRightCurrentLoopValue { get; private set; }

        /// <summary>
        /// The text shown in the output choice, e.g. "4...20 mA".
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}...{1} mA", SpanLeftCurrentLoopValue, SpanRightCurrentLoopValue);
        }
    }
}
