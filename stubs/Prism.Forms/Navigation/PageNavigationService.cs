// Stand-in for Prism.Forms: navigation by URI over Xamarin.Forms pages.
using System;
using System.Threading.Tasks;
using Prism.Common;
using Prism.Mvvm;
using Xamarin.Forms;

namespace Prism.Navigation
{
    /// <summary>
    /// The navigation service of one page (or, with no page, of the application). Each new page
    /// is resolved from the container, gets its view model (ViewModelLocator), then
    /// InitializeAsync; after it is pushed the page left behind gets OnNavigatedFrom and the new
    /// one OnNavigatedTo, all with mode New. Pops of the NavigationPages made here, by GoBackAsync
    /// or by the back key, give OnNavigatedFrom to the popped page and OnNavigatedTo to the page
    /// below, with mode Back.
    /// </summary>
    internal class PageNavigationService : INavigationService
    {
        private readonly PrismApplicationBase m_Application;
        private readonly Page m_Page;

        /// <summary>
        /// The service of the page, or of the application when page is null.
        /// </summary>
        public PageNavigationService(PrismApplicationBase application, Page page)
        {
            m_Application = application;
            m_Page = page;
        }

        /// <summary>
        /// Navigates to the URI (see INavigationService); a failure is returned, not thrown.
        /// </summary>
        public async Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
        {
            try
            {
                var segments = name.Split('/', StringSplitOptions.RemoveEmptyEntries);
                var navigationPage = name.StartsWith("/") ? null : FindNavigationPage();
                var index = 0;
                if (navigationPage == null)
                {
                    if (!name.StartsWith("/") && m_Page != null && m_Page != m_Application.MainPage)
                    {
                        throw new InvalidOperationException($"The page {m_Page.GetType().Name} is not shown in a NavigationPage.");
                    }
                    var previous = PageUtilities.GetCurrentPage(m_Application.MainPage);
                    var rootParameters = CreateParameters(segments[0], parameters);
                    var root = await CreatePageAsync(segments[0], rootParameters);
                    navigationPage = root as NavigationPage;
                    if (navigationPage == null && segments.Length > 1)
                    {
                        throw new InvalidOperationException($"'{segments[0]}' is not a NavigationPage; nothing can be pushed on it.");
                    }
                    if (navigationPage != null)
                    {
                        navigationPage.Popped += OnPopped;
                    }
                    m_Application.MainPage = root;
                    PageUtilities.OnNavigatedFrom(previous, rootParameters);
                    PageUtilities.OnNavigatedTo(root, rootParameters);
                    index = 1;
                }
                for (; index < segments.Length; index++)
                {
                    var previous = navigationPage.CurrentPage;
                    var segmentParameters = CreateParameters(segments[index], parameters);
                    var page = await CreatePageAsync(segments[index], segmentParameters);
                    await navigationPage.PushAsync(page, animated);
                    PageUtilities.OnNavigatedFrom(previous, segmentParameters);
                    PageUtilities.OnNavigatedTo(page, segmentParameters);
                }
                return new NavigationResult(true, null);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine($"Navigation to '{name}' failed: {ex}");
                return new NavigationResult(false, ex);
            }
        }

        /// <summary>
        /// Pops the top page of this service's NavigationPage; fails when it is the root.
        /// </summary>
        public async Task<INavigationResult> GoBackAsync()
        {
            var navigationPage = FindNavigationPage();
            if (navigationPage == null || navigationPage.Navigation.NavigationStack.Count < 2)
            {
                return new NavigationResult(false, new InvalidOperationException("There is no page to go back to."));
            }
            await navigationPage.PopAsync();
            return new NavigationResult(true, null);
        }

        private NavigationPage FindNavigationPage()
        {
            var page = m_Page ?? PageUtilities.GetCurrentPage(m_Application.MainPage);
            return page?.Parent as NavigationPage;
        }

        private async Task<Page> CreatePageAsync(string segment, INavigationParameters parameters)
        {
            var pageName = segment.Split('?')[0];
            var pageType = m_Application.Registry.GetPageType(pageName);
            if (pageType == null)
            {
                throw new InvalidOperationException($"No page is registered for navigation as '{pageName}'.");
            }
            var page = (Page)m_Application.Registry.Resolve(pageType, null);
            if (ViewModelLocator.GetAutowireViewModel(page) == null)
            {
                ViewModelLocator.SetAutowireViewModel(page, true);
            }
            await PageUtilities.InitializeAsync(page, parameters);
            return page;
        }

        private static NavigationParameters CreateParameters(string segment, INavigationParameters parameters)
        {
            var queryStart = segment.IndexOf('?');
            var segmentParameters = new NavigationParameters(queryStart < 0 ? null : segment.Substring(queryStart + 1));
            if (parameters != null)
            {
                foreach (var entry in parameters)
                {
                    segmentParameters.Add(entry.Key, entry.Value);
                }
            }
            segmentParameters.SetNavigationMode(NavigationMode.New);
            return segmentParameters;
        }

        private static void OnPopped(object sender, NavigationEventArgs e)
        {
            var parameters = new NavigationParameters();
            parameters.SetNavigationMode(NavigationMode.Back);
            PageUtilities.OnNavigatedFrom(e.Page, parameters);
            PageUtilities.OnNavigatedTo(((NavigationPage)sender).CurrentPage, parameters);
        }
    }
}
