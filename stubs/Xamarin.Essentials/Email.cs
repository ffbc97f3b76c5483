// Stand-in for Xamarin.Essentials: Email, a mail handed to the phone's mail app.
using System.Threading.Tasks;
using Android.Content;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The system's mail composer.
    /// </summary>
    public static class Email
    {
        /// <summary>
        /// Opens the mail app with the message filled in: ACTION_SENDTO mailto: for a plain mail,
        /// ACTION_SEND with the file as EXTRA_STREAM for a mail with an attachment (SEND carries one
        /// stream; the app attaches one file to a mail).
        /// </summary>
        public static Task ComposeAsync(EmailMessage message)
        {
            Intent intent;
            if (message.Attachments.Count == 0)
            {
                intent = new Intent(Intent.ActionSendto, Android.Net.Uri.Parse("mailto:"));
            }
            else
            {
                EmailAttachment attachment = message.Attachments[0];
                intent = new Intent(Intent.ActionSend);
                intent.SetType(attachment.ContentType ?? "message/rfc822");
                intent.PutExtra(Intent.ExtraStream, Android.Net.Uri.FromFile(new Java.IO.File(attachment.FullPath)));
            }

            if (message.To != null && message.To.Count > 0)
            {
                intent.PutExtra(Intent.ExtraEmail, message.To.ToArray());
            }

            intent.PutExtra(Intent.ExtraSubject, message.Subject ?? string.Empty);
            intent.PutExtra(Intent.ExtraText, message.Body ?? string.Empty);
            Platform.StartExternal(intent);
            return Task.CompletedTask;
        }
    }
}
