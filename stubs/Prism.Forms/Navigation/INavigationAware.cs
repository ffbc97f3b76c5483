// Stand-in for Prism.Forms: a page or view model told when it is navigated to or from.
namespace Prism.Navigation
{
    /// <summary>
    /// The same calls as INavigatedAware.
    /// </summary>
    public interface INavigationAware : INavigatedAware
    {
    }
}
