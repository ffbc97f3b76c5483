// Stand-in for Mono.Android: Android.Content.IntentFilter, the actions an activity wants to receive.
using System.Collections.Generic;

namespace Android.Content
{
    /// <summary>
    /// The intent actions a receiver accepts.
    /// </summary>
    public class IntentFilter
    {
        private readonly List<string> m_Actions = new List<string>();

        /// <summary>
        /// A filter for one action.
        /// </summary>
        public IntentFilter(string action)
        {
            m_Actions.Add(action);
        }

        /// <summary>
        /// Whether the filter accepts the action.
        /// </summary>
        public bool MatchAction(string action)
        {
            return m_Actions.Contains(action);
        }
    }
}
