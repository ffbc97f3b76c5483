// Stand-in for Xamarin.Essentials: EmailAttachment, a file attached to a mail.
namespace Xamarin.Essentials
{
    /// <summary>
    /// A file in the phone's storage attached to a mail.
    /// </summary>
    public class EmailAttachment
    {
        /// <summary>
        /// The file at the full path.
        /// </summary>
        public EmailAttachment(string fullPath)
        {
            FullPath = fullPath;
        }

        /// <summary>
        /// The file at the full path, of the given MIME type.
        /// </summary>
        public EmailAttachment(string fullPath, string contentType)
            : this(fullPath)
        {
            ContentType = contentType;
        }

        /// <summary>
        /// The file's full path.
        /// </summary>
        public string FullPath { get; }

        /// <summary>
        /// The file's MIME type; null when not given.
        /// </summary>
        public string ContentType { get; }
    }
}
