// Stand-in for Xamarin.CommunityToolkit: MessageOptions, a toast's text and how it is written.
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views.Options
{
    /// <summary>
    /// A toast's message.
    /// </summary>
    public class MessageOptions
    {
        /// <summary>
        /// The text.
        /// </summary>
        public string Message { get; set; } = string.Empty;

        /// <summary>
        /// The text's colour.
        /// </summary>
        public Color Foreground { get; set; } = Color.Default;

        /// <summary>
        /// The space around the text.
        /// </summary>
        public Thickness Padding { get; set; }
    }
}
