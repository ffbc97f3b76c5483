// Stand-in for Mono.Android: Android.Text.Util.Linkify, which turns addresses in text into links.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Text.Style;
using Android.Widget;

namespace Android.Text.Util
{
    /// <summary>
    /// Finds web addresses, e-mail addresses and phone numbers in text and puts a link over each.
    /// </summary>
    public static class Linkify
    {
        private static readonly Regex s_WebUrl = new Regex(@"\b(?:[a-zA-Z][a-zA-Z0-9+.-]*://)?(?:[a-zA-Z0-9-]+\.)+[a-zA-Z]{2,}(?::\d+)?(?:/[^\s]*)?");
        private static readonly Regex s_Email = new Regex(@"[a-zA-Z0-9._%+-]+@(?:[a-zA-Z0-9-]+\.)+[a-zA-Z]{2,}");
        private static readonly Regex s_Phone = new Regex(@"\+?\d[\d ()/-]{4,}\d");

        /// <summary>
        /// Puts links over the addresses of the asked kinds in the view's text; false when there are
        /// none. Street addresses are not recognised.
        /// </summary>
        public static bool AddLinks(TextView text, MatchOptions mask)
        {
            var content = text.Text ?? string.Empty;
            var links = new List<(int Start, int End, string Url)>();
            if ((mask & MatchOptions.WebUrls) != 0)
            {
                links.AddRange(s_WebUrl.Matches(content).Select(m => (m.Index, m.Index + m.Length, m.Value.Contains("://") ? m.Value : "http://" + m.Value)));
            }
            if ((mask & MatchOptions.EmailAddresses) != 0)
            {
                links.AddRange(s_Email.Matches(content).Select(m => (m.Index, m.Index + m.Length, "mailto:" + m.Value)));
            }
            if ((mask & MatchOptions.PhoneNumbers) != 0)
            {
                links.AddRange(s_Phone.Matches(content).Select(m => (m.Index, m.Index + m.Length, "tel:" + Regex.Replace(m.Value, @"[^\d+]", ""))));
            }

            // Of overlapping links the one starting first stays, or the longer of two starting together.
            var kept = new List<(int Start, int End, string Url)>();
            foreach (var link in links.OrderBy(l => l.Start).ThenByDescending(l => l.End))
            {
                if (kept.Count == 0 || link.Start >= kept[kept.Count - 1].End)
                {
                    kept.Add(link);
                }
            }
            if (kept.Count == 0)
            {
                return false;
            }

            var spannable = new SpannableString(content);
            foreach (var link in kept)
            {
                spannable.SetSpan(new URLSpan(link.Url), link.Start, link.End, SpanTypes.ExclusiveExclusive);
            }
            text.TextFormatted = spannable;
            return true;
        }
    }
}
