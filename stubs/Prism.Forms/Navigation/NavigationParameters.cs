// Stand-in for Prism.Forms: navigation parameters.
using Prism.Common;

namespace Prism.Navigation
{
    /// <summary>
    /// Navigation parameters; callers fill one with Add or a collection initializer.
    /// </summary>
    public class NavigationParameters : ParametersBase, INavigationParameters
    {
        private NavigationMode m_NavigationMode;

        /// <summary>
        /// Creates empty parameters.
        /// </summary>
        public NavigationParameters()
        {
        }

        /// <summary>
        /// Creates the parameters from a segment's query ("Key=Value&amp;...").
        /// </summary>
        internal NavigationParameters(string query) : base(query)
        {
        }

        /// <summary>
        /// Set by the navigation service before the parameters reach the pages.
        /// </summary>
        internal void SetNavigationMode(NavigationMode mode)
        {
            m_NavigationMode = mode;
        }

        /// <summary>
        /// The mode of the navigation these parameters came with (New unless set).
        /// </summary>
        public NavigationMode GetNavigationMode()
        {
            return m_NavigationMode;
        }
    }
}
