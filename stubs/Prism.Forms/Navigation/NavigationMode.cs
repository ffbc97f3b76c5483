// Stand-in for Prism.Forms: how a page was reached.
namespace Prism.Navigation
{
    /// <summary>
    /// How a page was reached or left.
    /// </summary>
    public enum NavigationMode
    {
        /// <summary>
        /// Navigating forward to a newly created page.
        /// </summary>
        New,

        /// <summary>
        /// Going back: a page was popped.
        /// </summary>
        Back
    }
}
