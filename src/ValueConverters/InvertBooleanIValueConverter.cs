namespace MineTra.ValueConverters
{
    /// <summary>
    /// The same inversion as Converters.InvertBooleanConverter, under the name these views use.
    /// </summary>
    public class InvertBooleanIValueConverter : Converters.InvertBooleanConverter
    {
    }
}
