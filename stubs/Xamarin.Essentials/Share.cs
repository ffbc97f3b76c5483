// Stand-in for Xamarin.Essentials: Share, handing a file to another app through the system's share sheet.
using System.Threading.Tasks;
using Android.Content;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The system's share sheet.
    /// </summary>
    public static class Share
    {
        /// <summary>
        /// Offers the file (ACTION_SEND with the file as EXTRA_STREAM) in a chooser titled as the
        /// request says.
        /// </summary>
        public static Task RequestAsync(ShareFileRequest request)
        {
            var intent = new Intent(Intent.ActionSend);
            intent.SetType("*/*");
            intent.PutExtra(Intent.ExtraStream, Android.Net.Uri.FromFile(new Java.IO.File(request.File.FullPath)));
            Platform.StartExternal(Intent.CreateChooser(intent, request.Title));
            return Task.CompletedTask;
        }
    }
}
