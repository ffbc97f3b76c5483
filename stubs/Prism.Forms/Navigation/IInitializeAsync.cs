// Stand-in for Prism.Forms: asynchronous set-up of a new page.
using System.Threading.Tasks;

namespace Prism.Navigation
{
    /// <summary>
    /// Implemented by a page or its view model to be set up when created by navigation.
    /// </summary>
    public interface IInitializeAsync
    {
        /// <summary>
        /// Awaited once, before the new page is pushed and before its OnNavigatedTo.
        /// </summary>
        Task InitializeAsync(INavigationParameters parameters);
    }
}
