// Stand-in for Mono.Android: Android.Text.SpanTypes, how a span grows when text is inserted at its ends.
namespace Android.Text
{
    /// <summary>
    /// How a span behaves when text is inserted at its ends.
    /// </summary>
    public enum SpanTypes
    {
        /// <summary>Text inserted at either end stays outside the span.</summary>
        ExclusiveExclusive = 33,
    }
}
