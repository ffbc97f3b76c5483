// Stand-in for Xamarin.Essentials: Browser, opening a web page in the phone's browser.
using System;
using System.Threading.Tasks;
using Android.Content;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Web pages, opened by the system's browser.
    /// </summary>
    public static class Browser
    {
        /// <summary>
        /// Opens the address (an absolute URI) with an ACTION_VIEW intent.
        /// </summary>
        public static Task OpenAsync(string uri)
        {
            var address = new Uri(uri);
            Platform.StartExternal(new Intent(Intent.ActionView, Android.Net.Uri.Parse(address.AbsoluteUri)));
            return Task.CompletedTask;
        }
    }
}
