// Stand-in for Prism.Forms: registering services, pages and dialogs.
using Xamarin.Forms;

namespace Prism.Ioc
{
    /// <summary>
    /// Registers services, the pages navigation may reach, and the dialogs.
    /// </summary>
    public interface IContainerRegistry
    {
        /// <summary>
        /// Each Resolve of TFrom builds a new TTo.
        /// </summary>
        IContainerRegistry Register<TFrom, TTo>() where TTo : TFrom;

        /// <summary>
        /// The first Resolve of TFrom builds a TTo; every later one returns that instance.
        /// </summary>
        IContainerRegistry RegisterSingleton<TFrom, TTo>() where TTo : TFrom;

        /// <summary>
        /// Every Resolve of T returns this instance.
        /// </summary>
        IContainerRegistry RegisterInstance<T>(T instance);

        /// <summary>
        /// Makes the page reachable by navigation under the name (its type's name when null);
        /// its view model is found by ViewModelLocator's naming rule.
        /// </summary>
        IContainerRegistry RegisterForNavigation<TView>(string name = null) where TView : Page;

        /// <summary>
        /// Makes the page reachable by navigation under the name (its type's name when null), with
        /// TViewModel as its view model.
        /// </summary>
        IContainerRegistry RegisterForNavigation<TView, TViewModel>(string name = null) where TView : Page;

        /// <summary>
        /// Makes the view a dialog shown under the name (its type's name when null); its view
        /// model is found by ViewModelLocator's naming rule.
        /// </summary>
        IContainerRegistry RegisterDialog<TView>(string name = null) where TView : View;

        /// <summary>
        /// Makes the view a dialog shown under the name (its type's name when null), with
        /// TViewModel (an IDialogAware) as its view model.
        /// </summary>
        IContainerRegistry RegisterDialog<TView, TViewModel>(string name = null) where TView : View;
    }
}
