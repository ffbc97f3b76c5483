// Stand-in for Mono.Android: Android.Views.ViewStates, a view's visibility.
namespace Android.Views
{
    /// <summary>
    /// Whether a view is shown.
    /// </summary>
    public enum ViewStates
    {
        /// <summary>Shown.</summary>
        Visible = 0,

        /// <summary>Hidden, keeping its space.</summary>
        Invisible = 4,

        /// <summary>Hidden, taking no space.</summary>
        Gone = 8,
    }
}
