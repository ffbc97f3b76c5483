// Stand-in for Mono.Android: Android.Text.SpannableString, text with spans (links, fonts) over parts of it.
using System;
using System.Collections.Generic;
using System.Linq;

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
        /// The spans of the type that overlap [start, end), in the order set.
        /// </summary>
        public object[] GetSpans(int start, int end, Type type)
        {
            return m_Spans.Where(span => type.IsInstanceOfType(span.What) && span.Start <= end && span.End >= start).Select(span => span.What).ToArray();
        }

        /// <summary>
        /// Where the span starts, or -1.
        /// </summary>
        public int GetSpanStart(object what)
        {
            int i = m_Spans.FindIndex(span => span.What == what);
            return i < 0 ? -1 : m_Spans[i].Start;
        }

        /// <summary>
        /// Where the span ends, or -1.
        /// </summary>
        public int GetSpanEnd(object what)
        {
            int i = m_Spans.FindIndex(span => span.What == what);
            return i < 0 ? -1 : m_Spans[i].End;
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
