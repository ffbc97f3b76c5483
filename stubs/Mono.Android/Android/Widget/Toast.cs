// Stand-in for Mono.Android: Android.Widget.Toast, a short message the phone shows.
using Android.App;
using Android.Content;

namespace Android.Widget
{
    /// <summary>
    /// A short message over the screen; the phone shows it.
    /// </summary>
    public class Toast
    {
        private Toast(string text, ToastLength duration)
        {
            Text = text;
            Duration = duration;
        }

        /// <summary>
        /// The message.
        /// </summary>
        public string Text { get; }

        /// <summary>
        /// How long it stays.
        /// </summary>
        public ToastLength Duration { get; }

        /// <summary>
        /// A toast with the text.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast(text, duration);
        }

        /// <summary>
        /// Shows the toast on the phone.
        /// </summary>
        public void Show()
        {
            PhoneSystem.ShowToast(Text);
        }
    }
}
