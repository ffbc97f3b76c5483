/*
 * Lists license names from the app info service and opens a detail page for the one picked. The
 * list loads only when the page is first navigated to, and picking an entry runs
 * ShowLicenseCommand with that entry's name.
 */
using System;
using System.Collections.ObjectModel;
using MineTra.Services;
using ImTools;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;

namespace MineTra.ViewModels
{
    public class LicensesViewModel : BaseNavigationViewModel
    {
        IAppInfoService m_AppInfoService;

        public ObservableCollection<string> Licenses { get; private set; }
        public DelegateCommand<string> ShowLicenseCommand { get; private set; }


        public LicensesViewModel(
            INavigationService navigationService,
            IEventAggregator eventAggregator,
            IAppInfoService appInfoService)
            : base(navigationService, eventAggregator)
        {
            m_AppInfoService = appInfoService;
            Licenses = new ObservableCollection<string>();
            ShowLicenseCommand = new DelegateCommand<string>(ShowLicense);
        }

        private async void ShowLicense(string license)
        {
            // The name is appended to the query as given, without escaping, so the detail page
            // receives it as the License parameter.
            await NavigateAsync("ShowLicenseView?License=" + license);
        }

        
        protected override async void OnNavigatedTo(INavigationParameters parameters)
        {
            // Loading only on a new navigation keeps the loaded list when the user comes back from
            // a license page. The base handler runs only after the await finishes.
            if (parameters.GetNavigationMode() == Prism.Navigation.NavigationMode.New)
            {

                var licenses = await m_AppInfoService.GetLicensesAsync();
                Licenses.Clear();
                licenses.ForEach(x => Licenses.Add(x));
            }
            base.OnNavigatedTo(parameters);
        }
    }
}
