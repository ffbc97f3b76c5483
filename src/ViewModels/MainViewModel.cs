using MineTra.Services;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;

namespace MineTra.ViewModels
{
    /// <summary>
    /// Backs the main page: new configuration, saved configurations, reading a device, monitoring,
    /// settings and the home page.
    /// </summary>
    public class MainViewModel : BaseNavigationViewModel
    {
        private readonly IBrowserService m_BrowserService;
        private readonly IAppInfoService m_AppInfoService;
        private readonly IProjectService m_ProjectService;

        public DelegateCommand NewProjectCommand { get; private set; }
        public DelegateCommand ProjectsCommand { get; private set; }
        public DelegateCommand ReadCommand { get; private set; }
        public DelegateCommand MonitoringCommand { get; private set; }
        public DelegateCommand GotoSettingsCommand { get; private set; }
        public DelegateCommand OpenCompanyWebpageCommand { get; private set; }

        public MainViewModel(INavigationService navigationService, IEventAggregator eventAggregator, IBrowserService browserService, IAppInfoService appInfoService, IProjectService projectService)
            : base(navigationService, eventAggregator)
        {
            m_BrowserService = browserService;
            m_AppInfoService = appInfoService;
            m_ProjectService = projectService;
            Title = appInfoService.AppName;

            NewProjectCommand = new DelegateCommand(() => Navigate("SelectTransmitterView"));
            ProjectsCommand = new DelegateCommand(() => Navigate("ProjectsView"));
            ReadCommand = new DelegateCommand(() => Connect("Read"));
            MonitoringCommand = new DelegateCommand(() => Connect("Monitoring"));
            GotoSettingsCommand = new DelegateCommand(() => Navigate("SettingsView"));
            OpenCompanyWebpageCommand = new DelegateCommand(() => m_BrowserService.OpenUriAsync(m_AppInfoService.HomePageUrl));
        }

        private async void Navigate(string uri)
        {
            await NavigateAsync(uri);
        }

        /// <summary>
        /// Reading and monitoring from the main page belong to no project, so the project last
        /// opened no longer decides the connection the connect page picks.
        /// </summary>
        private async void Connect(string action)
        {
            m_ProjectService.CurrentProject = null;
            await NavigateAsync("ConnectView?Action=" + action);
        }
    }
}
