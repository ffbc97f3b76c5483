// Stand-in for Prism.Forms: the outcome of a navigation.
using System;

namespace Prism.Navigation
{
    /// <summary>
    /// Whether a navigation succeeded, and why not.
    /// </summary>
    public interface INavigationResult
    {
        /// <summary>
        /// True when the pages were shown (or popped).
        /// </summary>
        bool Success { get; }

        /// <summary>
        /// The error that stopped the navigation, or null.
        /// </summary>
        Exception Exception { get; }
    }
}
