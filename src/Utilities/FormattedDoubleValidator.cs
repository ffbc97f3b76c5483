using System.Globalization;

namespace MineTra.Utilities
{
    /// <summary>
    /// Shows a number in an entry with a fixed number of decimals, scaled by ScaleFactor, and reads
    /// the entered text back. Text with more decimals than allowed is refused. Text entered
    /// unchanged gives back the exact value it was shown for, so a rounded display never replaces
    /// the stored value.
    /// </summary>
    public class FormattedDoubleValidator
    {
        private readonly int m_Decimals;
        private string m_Text;
        private double m_Value;

        public FormattedDoubleValidator(int decimals)
        {
            m_Decimals = decimals;
            ScaleFactor = 1;
        }

        /// <summary>
        /// The factor between the value and the shown number, e.g. 1e3 shows 0.0039083 as 3.9083.
        /// </summary>
        public double ScaleFactor { get; set; }

        /// <summary>
        /// The text for the value: empty for null, otherwise invariant culture with at most the
        /// allowed decimals, or exactly that many when fixedDecimals is set (12 gives "12.00").
        /// </summary>
        public string ToString(double? value, bool fixedDecimals = false)
        {
            if (value == null)
            {
                return string.Empty;
            }

            string format = fixedDecimals ? "F" + m_Decimals : "0." + new string('#', m_Decimals);
            m_Value = value.Value;
            m_Text = (value.Value * ScaleFactor).ToString(format, CultureInfo.InvariantCulture);
            // A value that rounds to zero shows no minus sign.
            if (m_Text.StartsWith("-") && m_Text.Trim('-', '0', '.').Length == 0)
            {
                m_Text = m_Text.Substring(1);
            }
            return m_Text;
        }

        /// <summary>
        /// Reads entered text, with a dot or a comma as the decimal mark; false when it is no number
        /// or has more decimals than allowed.
        /// </summary>
        public bool TryUpdate(string text, out double value)
        {
            value = 0;
            if (text == null)
            {
                return false;
            }

            text = text.Trim().Replace(',', '.');
            if (text == m_Text)
            {
                value = m_Value;
                return true;
            }

            int separator = text.IndexOf('.');
            if (separator >= 0 && text.Length - separator - 1 > m_Decimals)
            {
                return false;
            }

            if (!double.TryParse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out double number))
            {
                return false;
            }

            value = number / ScaleFactor;
            m_Text = text;
            m_Value = value;
            return true;
        }

        /// <summary>
        /// Forgets the text last shown or entered, so the next text is read as new.
        /// </summary>
        public void Reset()
        {
            m_Text = null;
        }
    }
}
