// Stand-in for Mono.Android: Android.Net.Uri, an address as Android parses it.
using System.Linq;
using Android.OS;

namespace Android.Net
{
    /// <summary>
    /// An address: hierarchical (http://host/path, file:///path) or opaque (mailto:a@b, tel:123).
    /// </summary>
    public class Uri : IParcelable
    {
        private readonly string m_Text;

        private Uri(string text)
        {
            m_Text = text;
        }

        /// <summary>
        /// The address as given.
        /// </summary>
        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        /// <summary>
        /// The file: address of a file.
        /// </summary>
        public static Uri FromFile(Java.IO.File file)
        {
            var segments = file.AbsolutePath.Split('/').Select(System.Uri.EscapeDataString);
            return new Uri("file://" + string.Join("/", segments));
        }

        /// <summary>
        /// The scheme before the first colon, or null for a relative address.
        /// </summary>
        public string Scheme
        {
            get
            {
                int colon = m_Text.IndexOf(':');
                if (colon <= 0 || !char.IsLetter(m_Text[0]))
                {
                    return null;
                }
                var scheme = m_Text.Substring(0, colon);
                return scheme.All(c => char.IsLetterOrDigit(c) || c == '+' || c == '-' || c == '.') ? scheme : null;
            }
        }

        /// <summary>
        /// The decoded path of a hierarchical address, null for an opaque one.
        /// </summary>
        public string Path
        {
            get
            {
                var scheme = Scheme;
                var rest = scheme == null ? m_Text : m_Text.Substring(scheme.Length + 1);
                if (scheme != null && !rest.StartsWith("/"))
                {
                    return null;
                }
                int end = rest.IndexOfAny(new[] { '?', '#' });
                if (end >= 0)
                {
                    rest = rest.Substring(0, end);
                }
                if (rest.StartsWith("//"))
                {
                    int slash = rest.IndexOf('/', 2);
                    rest = slash < 0 ? string.Empty : rest.Substring(slash);
                }
                return System.Uri.UnescapeDataString(rest);
            }
        }

        /// <summary>
        /// The address as given.
        /// </summary>
        public override string ToString()
        {
            return m_Text;
        }
    }
}
