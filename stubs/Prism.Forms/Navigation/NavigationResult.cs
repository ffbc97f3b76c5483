// Stand-in for Prism.Forms: the outcome of a navigation.
using System;

namespace Prism.Navigation
{
    /// <summary>
    /// The outcome of a navigation.
    /// </summary>
    internal class NavigationResult : INavigationResult
    {
        /// <summary>
        /// Creates a result; a failure carries its exception.
        /// </summary>
        public NavigationResult(bool success, Exception exception)
        {
            Success = success;
            Exception = exception;
        }

        /// <summary>
        /// True when the pages were shown (or popped).
        /// </summary>
        public bool Success { get; }

        /// <summary>
        /// The error that stopped the navigation, or null.
        /// </summary>
        public Exception Exception { get; }
    }
}
