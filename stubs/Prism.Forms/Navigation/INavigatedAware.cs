// Stand-in for Prism.Forms: a page or view model told when it is navigated to or from.
namespace Prism.Navigation
{
    /// <summary>
    /// Implemented by a page or its view model to be told when navigation reaches or leaves it.
    /// </summary>
    public interface INavigatedAware
    {
        /// <summary>
        /// Called on the page that was on top when another page is pushed over it (mode New), or
        /// when it is popped (mode Back).
        /// </summary>
        void OnNavigatedFrom(INavigationParameters parameters);

        /// <summary>
        /// Called when the page is pushed (mode New) or becomes the top again after a pop (mode
        /// Back).
        /// </summary>
        void OnNavigatedTo(INavigationParameters parameters);
    }
}
