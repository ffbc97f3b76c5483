// Stand-in for Mono.Android: Android.Graphics.ColorFilter, a change of the colours a drawable draws.
namespace Android.Graphics
{
    /// <summary>
    /// Changes the colours a drawable draws.
    /// </summary>
    public class ColorFilter
    {
    }
}
