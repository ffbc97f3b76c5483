/*
 * Backs the settings page: the temperature unit and the user's default email and sign are read
 * from and written straight to the settings service. The app info service supplies the links,
 * contact details and version text. Commands open the home, privacy and imprint pages in the
 * browser, compose support or contact emails, dial the contact number, or navigate to the licenses
 * and permission pages.
 */
using MineTra.Services;
using MineTra.Utilities;
using MineTra.Views;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace MineTra.ViewModels
{
    public class SettingsViewModel : BaseNavigationViewModel
    {
        private ISettingsService SettingsService { get; set; }
        private TemperatureUnitViewModel m_SelectedUnit;
        public List<TemperatureUnitViewModel> TemperatureUnits { get; private set; }
        public ICommand PrivacyPolicyCommand { get; private set; }
        public ICommand ImprintCommand { get; private set; }
        public ICommand WebCommand { get; private set; }
        public ICommand HelpCommand { get; private set; }
        public ICommand ContactCommand { get; private set; }
        public ICommand LicenseCommand { get; private set; }
        public ICommand SupportCommand { get; private set; }
        public ICommand PermissionCommand { get; private set; }
        public string ImprintUrl => m_AppInfoService.ImprintUrl;
        public string PrivacyPolicyUrl => m_AppInfoService.PrivacyPolicyUrl;
        public string HomePageUrl => m_AppInfoService.HomePageUrl;
        public string HelpUrl => m_AppInfoService.ContactEmail;
        public string EmailPhone => m_AppInfoService.ContactPhone;
        public string EmailSupport => m_AppInfoService.SupportEmail;
        /// <summary>
        /// Joins the app name and version with a space.
        /// </summary>
        public string About => $"{m_AppInfoService.AppName} {m_AppInfoService.AppVersion}";
        public string DeviceInfo => m_AppInfoService.DeviceInfo;
        private readonly IBrowserService m_BrowserService;
        private readonly IAppInfoService m_AppInfoService;

        public SettingsViewModel(INavigationService navigationService, IEventAggregator eventAggregator, ISettingsService settingsService, IBrowserService browserService, IAppInfoService appInfoService) : base(navigationService, eventAggregator)
        {
            Title = "Settings";
            SettingsService = settingsService;
            m_BrowserService = browserService;
            m_AppInfoService = appInfoService;

            // Only three units are offered; Rankine is not among them.
            TemperatureUnits = new List<TemperatureUnitViewModel>
            {
                new TemperatureUnitViewModel(TemperatureUnit.Celcius),
                new TemperatureUnitViewModel(TemperatureUnit.Fahrenheit),
                new TemperatureUnitViewModel(TemperatureUnit.Kelvin)
            };

            // Matches the stored unit by display name and assigns it through the setter, which
            // writes the matched unit back to the service. A stored unit not in the list yields
            // null, which the setter ignores, leaving nothing selected.
            SelectedTemperatureUnit = TemperatureUnits.Where(x => x.DisplayName == SettingsService.CurrentTemperatureUnit.DisplayName).FirstOrDefault();

            WebCommand = new DelegateCommand(() => { m_BrowserService.OpenUriAsync(m_AppInfoService.HomePageUrl); });
            PrivacyPolicyCommand = new DelegateCommand(() => { m_BrowserService.OpenUriAsync(m_AppInfoService.PrivacyPolicyUrl); });
            ImprintCommand = new DelegateCommand(() => { m_BrowserService.OpenUriAsync(m_AppInfoService.ImprintUrl); });
            HelpCommand = new DelegateCommand(GoToHelp);
            ContactCommand = new DelegateCommand(GoToContact);
            LicenseCommand = new DelegateCommand(GoToLicence);
            SupportCommand = new DelegateCommand(GoToAppSupport);
            PermissionCommand = new DelegateCommand(GoToPermission);
        }

        private async void GoToPermission()
        {
            await NavigateAsync(nameof(PermissionView), new NavigationParameters { { "DoneURI", "back" } });
        }

        /// <summary>
        /// Empty on this page, so the base navigation to settings does not run from the settings
        /// page itself.
        /// </summary>
        protected override void NavigateToSettings()
        {
            // Do nothing
        }

        /// <summary>
        /// Declared as object and cast to TemperatureUnitViewModel on write; each non-null
        /// selection is saved to the service at once.
        /// </summary>
        public object SelectedTemperatureUnit
        {
            get => m_SelectedUnit;
            set
            {
                if (value == null)
                {
                    return;
                }
                SetProperty(ref m_SelectedUnit, value as TemperatureUnitViewModel);
                SettingsService.CurrentTemperatureUnit = m_SelectedUnit;
            }
        }

        public string DefaultEmail
        {
            get => SettingsService.DefaultEmail;
            set
            {
                // Unchanged values are neither saved nor announced.
                if (SettingsService.DefaultEmail == value)
                {
                    return;
                }
                SettingsService.DefaultEmail = value;
                RaisePropertyChanged(nameof(DefaultEmail));
            }
        }

        public string UserSign
        {
            get => SettingsService.UserSign;
            set
            {
                if (SettingsService.UserSign == value)
                {
                    return;
                }
                // An invalid sign is not saved, but the change is still raised, so a bound field
                // rereads and shows the stored value again.
                if (IsUserSignValid(value))
                {
                    SettingsService.UserSign = value;
                }
                RaisePropertyChanged(nameof(UserSign));
            }
        }

        private async void GoToAppSupport()
        {
            await m_BrowserService.SendEmail($"{m_AppInfoService.AppName} App help request", "", m_AppInfoService.SupportEmail);
        }

        private async void GoToHelp()
        {
            await m_BrowserService.SendEmail($"{m_AppInfoService.AppName} contact", "", m_AppInfoService.ContactEmail);
        }

        private void GoToContact()
        {
            m_BrowserService.CallPhone(m_AppInfoService.ContactPhone);
        }

        private async void GoToLicence()
        {
            await NavigateAsync("LicensesView", null);
        }

        /// <summary>
        /// Since &amp;&amp; binds tighter than ||, null or empty passes; otherwise the sign needs
        /// at most 8 characters, all ASCII. For example, "ABCDEFGH" passes and "ABCDEFGHI" fails.
        /// </summary>
        private bool IsUserSignValid(string userSign)
        {
            return string.IsNullOrEmpty(userSign) || userSign.Length <= 8 && StringUtils.IsAscii(userSign);
        }
    }
}
