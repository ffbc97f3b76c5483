// Stand-in for Xamarin.Essentials: PhoneDialer, the phone's dialer with a number filled in.
using Android.Content;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The system's dialer.
    /// </summary>
    public static class PhoneDialer
    {
        /// <summary>
        /// Opens the dialer with the number (ACTION_DIAL, tel:); the person places the call.
        /// </summary>
        public static void Open(string number)
        {
            Platform.StartExternal(new Intent(Intent.ActionDial, Android.Net.Uri.Parse("tel:" + number)));
        }
    }
}
