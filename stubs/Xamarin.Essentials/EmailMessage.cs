// Stand-in for Xamarin.Essentials: EmailMessage, a mail for the phone's mail app to send.
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    /// <summary>
    /// A mail: recipients, subject, body and attached files.
    /// </summary>
    public class EmailMessage
    {
        /// <summary>
        /// The subject.
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// The text.
        /// </summary>
        public string Body { get; set; }

        /// <summary>
        /// The recipients' addresses.
        /// </summary>
        public List<string> To { get; set; } = new List<string>();

        /// <summary>
        /// The attached files.
        /// </summary>
        public List<EmailAttachment> Attachments { get; set; } = new List<EmailAttachment>();
    }
}
