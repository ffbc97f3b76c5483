using System;
using System.Globalization;
using Xamarin.Forms;

namespace MineTra.ValueConverters
{
    /// <summary>
    /// False for a null or empty string, true otherwise; shows a label only when it has text.
    /// </summary>
    public class StringEmptyToBoolValueConverter : IValueConverter
    {
        /// <summary>
        /// Whether the string has any characters.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !string.IsNullOrEmpty(value as string);
        }

        /// <summary>
        /// A string cannot be rebuilt from the flag.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
