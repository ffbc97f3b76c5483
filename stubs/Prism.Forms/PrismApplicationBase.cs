// Stand-in for Prism.Forms: the application that owns the container, navigation and dialogs.
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation;
using Prism.Services.Dialogs;
using Xamarin.Forms;

namespace Prism
{
    /// <summary>
    /// A Xamarin.Forms application set up through the container. The constructor registers
    /// INavigationService (this application's own service), IEventAggregator and IDialogService
    /// (one each), then calls the platform initializer's RegisterTypes, RegisterTypes and
    /// OnInitialized, all before the derived constructor's body runs: the derived class loads
    /// its XAML (InitializeComponent) and navigates to its first page in OnInitialized.
    /// </summary>
    public abstract class PrismApplicationBase : Application
    {
        private static PrismApplicationBase m_Current;

        private readonly Container m_Container = new Container();

        /// <summary>
        /// Registers the services and runs RegisterTypes and OnInitialized (see the class).
        /// </summary>
        protected PrismApplicationBase(IPlatformInitializer platformInitializer)
        {
            m_Current = this;
            NavigationService = new PageNavigationService(this, null);
            m_Container.RegisterInstance(NavigationService);
            m_Container.RegisterInstance<IEventAggregator>(new EventAggregator());
            m_Container.RegisterInstance<IDialogService>(new DialogService(m_Container));
            platformInitializer?.RegisterTypes(m_Container);
            RegisterTypes(m_Container);
            OnInitialized();
        }

        /// <summary>
        /// The running application.
        /// </summary>
        public static new PrismApplicationBase Current => m_Current;

        /// <summary>
        /// The container, to resolve services from.
        /// </summary>
        public IContainerProvider Container => m_Container;

        /// <summary>
        /// The application's navigation service: relative URIs push on the page on top (or, with
        /// no NavigationPage shown yet, make the new page the MainPage).
        /// </summary>
        protected INavigationService NavigationService { get; }

        /// <summary>
        /// The container with its page, dialog and view model registrations.
        /// </summary>
        internal Container Registry => m_Container;

        /// <summary>
        /// Registers the application's services, pages and dialogs.
        /// </summary>
        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        /// <summary>
        /// Called once everything is registered; shows the first page.
        /// </summary>
        protected abstract void OnInitialized();
    }
}
