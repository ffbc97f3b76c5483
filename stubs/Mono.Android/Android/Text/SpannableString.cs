// Stand-in for Mono.Android: Android.Text.SpannableString, text with spans (links, fonts) over parts of it.
using System.Collections.Generic;

namespace Android.Text
{
    /// <summary>
    /// Text with spans over ranges of it.
    /// </summary>
    public class SpannableString
    {
        private readonly string m_Text;
        private readonly List<(object What, int Start, int End)> m_Spans = new List<(object, int, int)>();

        /// <summary>
        /// The text without spans.
        /// </summary>
        public SpannableString(string text)
        {
            m_Text = text;
        }

        /// <summary>
        /// Puts a span over [start, end).
        /// </summary>
        public void SetSpan(object what, int start, int end, SpanTypes flags)
        {
            m_Spans.Add((what, start, end));
        }

        /// <summary>
        /// The text.
        /// </summary>
        public override string ToString()
        {
            return m_Text;
        }
    }
}
