using MineTra.Services;
using MineTra.Utils;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;

namespace MineTra.ViewModels
{
    /// <summary>
    /// Shows the licence agreement from the app's assets. Accepting records it for this build and
    /// goes on; declining leaves the user on this page.
    /// </summary>
    public class EulaViewModel : BaseNavigationViewModel
    {
        private const string EulaFileName = "Eula.html";

        private readonly ISettingsService m_SettingsService;
        private readonly IDialogService m_DialogService;
        private string m_EulaText;

        public DelegateCommand AcceptLicenseCommand { get; private set; }
        public DelegateCommand DeclineLicenseCommand { get; private set; }

        /// <summary>
        /// The agreement as HTML; null until the page has been navigated to.
        /// </summary>
        public string EulaText
        {
            get => m_EulaText;
            private set => SetProperty(ref m_EulaText, value);
        }

        public EulaViewModel(INavigationService navigationService, IEventAggregator eventAggregator, ISettingsService settingsService, IDialogService dialogService)
            : base(navigationService, eventAggregator)
        {
            m_SettingsService = settingsService;
            m_DialogService = dialogService;
            Title = "Licence Agreement";

            AcceptLicenseCommand = new DelegateCommand(AcceptLicense);
            DeclineLicenseCommand = new DelegateCommand(DeclineLicense);
        }

        protected override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            EulaText = await Assets.ReadFile(EulaFileName);
        }

        /// <summary>
        /// Any assignment marks the licence accepted for this build, so only acceptance sets it.
        /// </summary>
        private async void AcceptLicense()
        {
            m_SettingsService.IsLicenseAccepted = true;
            await NavigateAsync(App.GetStartUri(m_SettingsService));
        }

        private async void DeclineLicense()
        {
            await m_DialogService.AlertAsync("The app can only be used once the licence agreement is accepted.", "Licence Agreement");
        }
    }
}
