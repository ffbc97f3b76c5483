// Stand-in for Prism.Forms: finding the page on top and calling a page's navigation hooks.
using System.Threading.Tasks;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Common
{
    /// <summary>
    /// Helpers over pages: the page on top, and the navigation calls made on a page and then on
    /// its view model (its BindingContext).
    /// </summary>
    public static class PageUtilities
    {
        /// <summary>
        /// The page the user sees: for a NavigationPage its current page, else the page itself
        /// (null for null). The phone passes Application.Current.MainPage.
        /// </summary>
        public static Page GetCurrentPage(Page page)
        {
            if (page is NavigationPage navigationPage && navigationPage.CurrentPage != null)
            {
                return GetCurrentPage(navigationPage.CurrentPage);
            }
            return page;
        }

        /// <summary>
        /// Awaits IInitializeAsync.InitializeAsync on the page, then on its view model.
        /// </summary>
        public static async Task InitializeAsync(Page page, INavigationParameters parameters)
        {
            foreach (var target in Targets(page))
            {
                if (target is IInitializeAsync initializeAsync)
                {
                    await initializeAsync.InitializeAsync(parameters);
                }
            }
        }

        /// <summary>
        /// Calls INavigatedAware.OnNavigatedTo on the page, then on its view model.
        /// </summary>
        public static void OnNavigatedTo(Page page, INavigationParameters parameters)
        {
            foreach (var target in Targets(page))
            {
                (target as INavigatedAware)?.OnNavigatedTo(parameters);
            }
        }

        /// <summary>
        /// Calls INavigatedAware.OnNavigatedFrom on the page, then on its view model.
        /// </summary>
        public static void OnNavigatedFrom(Page page, INavigationParameters parameters)
        {
            foreach (var target in Targets(page))
            {
                (target as INavigatedAware)?.OnNavigatedFrom(parameters);
            }
        }

        private static object[] Targets(Page page)
        {
            if (page == null)
            {
                return new object[0];
            }
            if (page.BindingContext == null || page.BindingContext == page)
            {
                return new object[] { page };
            }
            return new object[] { page, page.BindingContext };
        }
    }
}
