// Stand-in for Mono.Android: Android.Views.InputMethods.InputMethodManager, the soft keyboard's system service.
namespace Android.Views.InputMethods
{
    /// <summary>
    /// The input method system service (Context.InputMethodService). The phone shows no soft
    /// keyboard: the person types text by command, so there is never one to hide.
    /// </summary>
    public class InputMethodManager
    {
        internal InputMethodManager()
        {
        }

        /// <summary>
        /// Hides the soft keyboard of the window; true when one was shown, which on this phone is never.
        /// </summary>
        public bool HideSoftInputFromWindow(object windowToken, HideSoftInputFlags flags)
        {
            return false;
        }
    }
}
