// Stand-in for Xamarin.Essentials: ShareFileRequest, what the share sheet offers.
using System.Drawing;

namespace Xamarin.Essentials
{
    /// <summary>
    /// A file to share, with the share sheet's title.
    /// </summary>
    public class ShareFileRequest
    {
        /// <summary>
        /// The share sheet's title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// The file.
        /// </summary>
        public ShareFile File { get; set; }

        /// <summary>
        /// Where an iPad anchors the share sheet; Android's share sheet has no anchor.
        /// </summary>
        public Rectangle PresentationSourceBounds { get; set; }
    }
}
