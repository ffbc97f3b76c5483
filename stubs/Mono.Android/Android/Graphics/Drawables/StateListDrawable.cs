// Stand-in for Mono.Android: Android.Graphics.Drawables.StateListDrawable, the theme's default backgrounds and selectors.
namespace Android.Graphics.Drawables
{
    /// <summary>
    /// A drawable that changes with the view's state (pressed, focused); the theme's default
    /// background of an edit text and selector of a list.
    /// </summary>
    public class StateListDrawable : Drawable
    {
    }
}
