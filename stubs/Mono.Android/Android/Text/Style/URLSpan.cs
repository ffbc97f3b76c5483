// Stand-in for Mono.Android: Android.Text.Style.URLSpan, a link in text that opens its address.

namespace Android.Text.Style
{
    /// <summary>
    /// A link over a run of text; clicking it opens the address.
    /// </summary>
    public class URLSpan
    {
        /// <summary>
        /// A link to the address.
        /// </summary>
        public URLSpan(string url)
        {
            URL = url;
        }

        /// <summary>
        /// The address (http:, mailto:, tel:).
        /// </summary>
        public string URL { get; }
    }
}
