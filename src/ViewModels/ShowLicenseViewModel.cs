/*
 * Shows a license text. On New navigation it takes the file name from the "License" parameter,
 * uses it as the page title, and loads the text through the app info service.
 */
using MineTra.Services;
using Prism.Events;
using Prism.Navigation;

namespace MineTra.ViewModels
{
    public class ShowLicenseViewModel : BaseNavigationViewModel
    {    
        private IAppInfoService m_AppInfoService;

        public string License { get; private set; }    

        public ShowLicenseViewModel(INavigationService navigationService, IEventAggregator eventAggregator, IAppInfoService appInfoService) : base(
            navigationService, eventAggregator)
        {
            m_AppInfoService = appInfoService;
        }

        protected override async void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                var file = parameters.GetValue<string>("License");
                Title = file;
                RaisePropertyChanged("Title");
                // License is a plain auto-property, so its change is raised by hand once the
                // asynchronous read returns.
                License = await m_AppInfoService.ReadLicenseAsync(file);
                RaisePropertyChanged("License");
            }
        }
    }
}
