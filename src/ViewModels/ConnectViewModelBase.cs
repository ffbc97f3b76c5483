using System.Threading.Tasks;
using Acr.UserDialogs;
using MineTra.Enums;
using MineTra.Services;
using MineTra.ViewModels.Devices;
using Prism.Commands;
using Prism.Navigation;

namespace MineTra.ViewModels
{
    /// <summary>
    /// Base of the connect methods shown on the connect page (Bluetooth, NFC and the placeholder):
    /// the action to run, the device view model it runs with, the page's header, buttons and busy
    /// state, and the password prompts.
    /// </summary>
    public abstract class ConnectViewModelBase : ProgressViewModelBase
    {
        /// <summary>
        /// Navigation of the connect page that owns this method.
        /// </summary>
        protected readonly INavigationService m_NavigationService;

        private string m_Header;
        private bool m_IsActive;
        private bool m_IsConnectionEnabled;
        private bool m_IsAnimating;
        private bool m_IsSaving;
        private bool m_IsReadOrWriteWorkInProgress;
        private DelegateCommand m_RunCommand;
        private DelegateCommand m_CancelCommand;

        public ConnectViewModelBase(INavigationService navigationService, ISettingsService settingsService, IDialogService dialogService)
            : base(navigationService, null)
        {
            m_NavigationService = navigationService;
            SettingsService = settingsService;
            DialogService = dialogService;
        }

        protected ISettingsService SettingsService { get; private set; }

        protected IDialogService DialogService { get; private set; }

        /// <summary>
        /// The action run on the device once connected.
        /// </summary>
        public ConnectDeviceAction ConnectDeviceAction { get; set; }

        /// <summary>
        /// The arguments of the action (simulation start and current).
        /// </summary>
        public ConnectDeviceArguments ConnectDeviceArguments { get; set; }

        /// <summary>
        /// The configuration to write or check against; null when reading a device.
        /// </summary>
        public IDeviceViewModel DeviceViewModel { get; set; }

        /// <summary>
        /// Starts a scan.
        /// </summary>
        public DelegateCommand ScanCommand { get; protected set; }

        /// <summary>
        /// True between EnableAsync and DisableAsync.
        /// </summary>
        public bool IsEnabled { get; protected set; }

        /// <summary>
        /// True while this is the page's current connect method.
        /// </summary>
        public bool IsActive
        {
            get => m_IsActive;
            set => SetProperty(ref m_IsActive, value);
        }

        /// <summary>
        /// True when the radio of this method is switched on.
        /// </summary>
        public bool IsConnectionEnabled
        {
            get => m_IsConnectionEnabled;
            protected set => SetProperty(ref m_IsConnectionEnabled, value);
        }

        /// <summary>
        /// The text the page shows under the scan animation.
        /// </summary>
        public string Header
        {
            get => m_Header;
            protected set => SetProperty(ref m_Header, value);
        }

        /// <summary>
        /// True while the page should animate the scan icon.
        /// </summary>
        public bool IsAnimating
        {
            get => m_IsAnimating;
            protected set => SetProperty(ref m_IsAnimating, value);
        }

        /// <summary>
        /// True while the page shows the saved mark after a successful command.
        /// </summary>
        public bool IsSaving
        {
            get => m_IsSaving;
            protected set => SetProperty(ref m_IsSaving, value);
        }

        /// <summary>
        /// True while a device is read or written; the page blocks its buttons meanwhile.
        /// </summary>
        public bool IsReadOrWriteWorkInProgress
        {
            get => m_IsReadOrWriteWorkInProgress;
            protected set => SetProperty(ref m_IsReadOrWriteWorkInProgress, value);
        }

        /// <summary>
        /// The page's run button; hidden while null.
        /// </summary>
        public DelegateCommand RunCommand
        {
            get => m_RunCommand;
            protected set
            {
                if (SetProperty(ref m_RunCommand, value))
                {
                    RaisePropertyChanged(nameof(IsRunCommandAvailable));
                }
            }
        }

        /// <summary>
        /// The page's cancel button; hidden while null.
        /// </summary>
        public DelegateCommand CancelCommand
        {
            get => m_CancelCommand;
            protected set
            {
                if (SetProperty(ref m_CancelCommand, value))
                {
                    RaisePropertyChanged(nameof(IsCancelCommandAvailable));
                }
            }
        }

        public bool IsRunCommandAvailable => RunCommand != null;

        public bool IsCancelCommandAvailable => CancelCommand != null;

        /// <summary>
        /// Starts this method when it becomes current.
        /// </summary>
        public abstract Task EnableAsync();

        /// <summary>
        /// Stops this method when it is left.
        /// </summary>
        public abstract Task DisableAsync();

        /// <summary>
        /// Opens the phone's settings of this method's radio.
        /// </summary>
        public abstract void ShowSettings();

        /// <summary>
        /// Leaves the connect page.
        /// </summary>
        protected async void GoBack()
        {
            await m_NavigationService.GoBackAsync();
        }

        /// <summary>
        /// Asks for the device password and keeps it for this session; false when cancelled.
        /// </summary>
        protected async Task<bool> GetPasswordAsync(string title)
        {
            string password = await GetPasswordAsync(string.Empty, title);
            if (password == null)
            {
                return false;
            }

            SettingsService.Password = password;
            return true;
        }

        /// <summary>
        /// Asks for a password, starting from the given one; null when cancelled.
        /// </summary>
        protected async Task<string> GetPasswordAsync(string password, string title)
        {
            PromptResult result = await DialogService.PromptAsync(new PromptConfig
            {
                Title = title,
                Message = "Password",
                Text = password,
                InputType = InputType.Password,
                OkText = "OK",
                CancelText = "Cancel"
            });

            return result.Ok ? result.Text ?? string.Empty : null;
        }
    }
}
