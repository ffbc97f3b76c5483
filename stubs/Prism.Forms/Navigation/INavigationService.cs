// Stand-in for Prism.Forms: navigation by URI.
using System.Threading.Tasks;

namespace Prism.Navigation
{
    /// <summary>
    /// Navigates by URI from the page it belongs to (the application's own service navigates
    /// from the page on top).
    /// </summary>
    public interface INavigationService
    {
        /// <summary>
        /// Navigates to the URI: "/NavigationPage/MainView/X" (absolute) makes a new
        /// NavigationPage the MainPage and pushes MainView then X into it; "X?Key=Value"
        /// (relative) pushes X on the NavigationPage that holds this service's page. Each page
        /// gets its segment's query values together with the given parameters. Pushes are never
        /// modal here.
        /// </summary>
        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true);

        /// <summary>
        /// Pops the top page of this service's NavigationPage; fails when it is the root.
        /// </summary>
        Task<INavigationResult> GoBackAsync();
    }
}
