// Stand-in for Mono.Android: Android.Widget.ToastLength.
namespace Android.Widget
{
    /// <summary>
    /// How long a toast stays.
    /// </summary>
    public enum ToastLength
    {
        /// <summary>About two seconds.</summary>
        Short = 0,

        /// <summary>About three and a half seconds.</summary>
        Long = 1,
    }
}
