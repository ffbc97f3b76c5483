// Stand-in for Xamarin.CommunityToolkit: DisplayToastAsync, a toast over a page, shown as an Android toast.
using System;
using System.Threading.Tasks;
using Android.Widget;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Extensions
{
    /// <summary>
    /// Toasts over an element.
    /// </summary>
    public static class VisualElementExtensions
    {
        /// <summary>
        /// Shows the message as an Android toast (long when the duration is over two seconds);
        /// completes when the duration has passed.
        /// </summary>
        public static async Task DisplayToastAsync(this VisualElement element, ToastOptions options)
        {
            ToastLength length = options.Duration > TimeSpan.FromSeconds(2) ? ToastLength.Long : ToastLength.Short;
            Toast.MakeText(Android.App.Application.Context, options.MessageOptions.Message, length).Show();
            await Task.Delay(options.Duration);
        }
    }
}
