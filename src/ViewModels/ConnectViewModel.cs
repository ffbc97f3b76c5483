/*
 * Runs the scan-and-connect screen by holding child connect view models for Bluetooth, NFC and a
 * placeholder, treating one as current and deriving the header, switch text, flags and scan
 * animation frames from its state. On a New navigation it reads the requested action, picks the
 * starting child through a priority chain, enables it and hands it the open project's device.
 * Property changes from the current child, and from the NFC child at all times, re-raise the
 * derived properties and start or stop the animation. While a non-NFC child is current and an NFC
 * child exists, a received NFC tag switches to NFC once per subscription. A one-shot timer
 * advances the animation frames and is re-armed on the UI thread on each tick.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using MineTra.Fonts;
using MineTra.Services;
using MineTra.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;
using MineTra.Devices.Utilities;
using MineTra.Enums;

namespace MineTra.ViewModels
{
    public class ConnectViewModel : ProgressViewModelBase, IInitializeAsync
    {
        /// <summary>
        /// Milliseconds between frames, used as the one-shot timer's due time with no period, so
        /// each tick has to re-arm the timer itself.
        /// </summary>
        private const int AnimationInterval = 400;
        private const string DefaultTitle = "Scan and connect";

        private readonly IConnectionServiceProvider m_ConnectionServiceProvider;
        private readonly ISettingsService m_SettingsService;
        private readonly DeviceFactory m_DeviceViewModelFactory;
        private readonly IDialogService m_DialogService;
        private readonly IProjectService m_ProjectService;
        private readonly INewPermissionsService m_PermissionsService;

        /// <summary>
        /// Once set, holds the child whose IsActive is true and whose PropertyChanged is subscribed
        /// by this view model.
        /// </summary>
        private ConnectViewModelBase m_CurrentConnectViewModel;

        private string m_ScanAnimationImage;


        
        /// <summary>
        /// Position within whichever array AnimationImages returns at the moment; StopAnimation
        /// resets it to 0 and each tick wraps it by modulo.
        /// </summary>
        private int m_CurrentAnimationImageIndex = 0;
        /// <summary>
        /// Non-null only while the animation runs; the tick checks it on the UI thread to decide
        /// whether to show a frame and re-arm.
        /// </summary>
        private Timer m_AnimationTimer;

        private readonly string m_StopAnimationImage;
        /// <summary>
        /// The four frame sets each hold three frames, so an index from 0 to 2 stays valid when
        /// AnimationImages switches between sets.
        /// </summary>
        private readonly string[] m_EmptyAnimationImages;
        private readonly string[] m_BleAnimationImages;
        private readonly string[] m_NfcAnimationImages;
        private readonly string[] m_BleNfcAnimationImages;

        /// <summary>
        /// Null when the provider has no Bluetooth service; NfcConnectViewModel is null unless the
        /// NFC service exists and reports support.
        /// </summary>
        public BluetoothConnectViewModel BluetoothConnectViewModel { get; private set; }
        public DummyConnectViewModel DummyConnectViewModel { get; private set; }
        public NfcConnectViewModel NfcConnectViewModel { get; private set; }
        /// <summary>
        /// Pushed to each child when it becomes current, through the CurrentConnectViewModel
        /// setter.
        /// </summary>
        public ConnectDeviceAction ConnectDeviceAction { get; set; }
        public ConnectDeviceArguments ConnectDeviceArguments { get; set; }


        /// <summary>
        /// Returns the text indicating the potential connection type switch result (Either "Switch to NFC" or "Switch to Bluetooth")
        /// </summary>
        public string SwitchConnectionTypeText
        {
            get
            {
                // Bluetooth is current, but NFC is possible and NFC is not active
                if (CurrentConnectViewModel == BluetoothConnectViewModel &&
                    NfcConnectViewModel != null &&
                    !NfcConnectViewModel.IsConnectionEnabled)
                {
                    return "Switch to NFC";
                }

                // NFC is current
                if (CurrentConnectViewModel == NfcConnectViewModel)
                {
                    return "Switch to Bluetooth";
                }

                // Bluetooth is current, but NFC is possible and in manual scan mode
                if (CurrentConnectViewModel == BluetoothConnectViewModel &&
                    NfcConnectViewModel != null &&
                    NfcConnectViewModel.IsManualScanRequired)
                {
                    return "Switch to NFC";
                }

                // In every other case no switch text is shown, for example with Bluetooth current
                // and NFC enabled in passive mode, or with the placeholder current.
                return "";
            }
        }

        public bool IsConnectionTypeSwitchPossible
        {
            get
            {
                // no NFC
                if (NfcConnectViewModel == null)
                {
                    return false;
                }

                // NFC mode manual scan => switch always possible
                if (NfcConnectViewModel.IsManualScanRequired) return true;

                // NFC mode passive is selected as current connection method and NFC is not switched on by a tag
                if (CurrentConnectViewModel == NfcConnectViewModel)
                {
                    // With NFC current, a switch is offered only while m_NfcSwitchOnTag is false,
                    // meaning NFC was not reached through a tag read since the last New
                    // navigation.
                    return !m_NfcSwitchOnTag;
                }

                // Bluetooth is current and NFC is not enabled
                if (!NfcConnectViewModel.IsConnectionEnabled) return true;

                return false;
            }
        }

        public ConnectViewModelBase CurrentConnectViewModel
        {
            get => m_CurrentConnectViewModel;
            private set
            {
                // Assigning the child that is already current does nothing, so it is never
                // activated or subscribed twice.
                if (m_CurrentConnectViewModel == value) return;

                // The old child is deactivated and unsubscribed, so only the current child's
                // changes reach CurrentConnectViewModel_PropertyChanged.
                if (m_CurrentConnectViewModel != null)
                {
                    m_CurrentConnectViewModel.IsActive = false;
                    m_CurrentConnectViewModel.PropertyChanged -= CurrentConnectViewModel_PropertyChanged;
                }

                // The new value must be non-null, since it is dereferenced at once to receive this
                // view model's action and arguments.
                m_CurrentConnectViewModel = value;
                m_CurrentConnectViewModel.ConnectDeviceAction = ConnectDeviceAction;
                m_CurrentConnectViewModel.ConnectDeviceArguments = ConnectDeviceArguments;
                m_CurrentConnectViewModel.IsActive = true;
                m_CurrentConnectViewModel.PropertyChanged += CurrentConnectViewModel_PropertyChanged;

                // Every derived property below reads the current child, so each one is announced
                // again after a swap.
                RaisePropertyChanged(nameof(CurrentConnectViewModel));
                RaisePropertyChanged(nameof(IsBluetoothActiveAndDisabled));
                RaisePropertyChanged(nameof(IsBluetoothActiveAndEnabled));
                RaisePropertyChanged(nameof(IsBluetoothActive));
                RaisePropertyChanged(nameof(IsNfcManualScanActive));
                RaisePropertyChanged(nameof(IsNfcDisabled));
                RaisePropertyChanged(nameof(SwitchConnectionTypeText));
                RaisePropertyChanged(nameof(IsConnectionTypeSwitchPossible));
                RaisePropertyChanged(nameof(IsSaving));
            }
        }

        public DelegateCommand ShowBluetoothSettingsCommand { get; private set; }
        public DelegateCommand ShowNfcSettingsCommand { get; private set; }
        public ICommand SwitchConnectionTypeCommand { get; private set; }

        /// <summary>
        /// True when the settings list more than one supported connection type.
        /// </summary>
        public bool SupportsMultipleConnectionTypes => m_SettingsService.SupportedConnectionTypes.Length > 1;

        public bool IsNfcManualScanActive => NfcConnectViewModel?.IsManualScanRequired ?? false;
        public bool IsBluetoothActive => CurrentConnectViewModel == BluetoothConnectViewModel;
        public bool IsBluetoothActiveAndDisabled => IsBluetoothActive && !BluetoothConnectViewModel.IsConnectionEnabled;
        /// <summary>
        /// False while no child is current.
        /// </summary>
        public bool IsSaving => CurrentConnectViewModel?.IsSaving ?? false;
        public bool IsBluetoothActiveAndEnabled => IsBluetoothActive && BluetoothConnectViewModel.IsConnectionEnabled;

        /// <summary>
        /// Example: with an NFC child present and NFC off, Bluetooth current and on gives false;
        /// Bluetooth current but off, or any other child current, gives true.
        /// </summary>
        public bool IsNfcDisabled => NfcConnectViewModel != null
                                             && (!NfcConnectViewModel.IsConnectionEnabled && !IsBluetoothActiveAndEnabled);

        public string Header
        {
            get
            {
                // Empty until the first child has been chosen.
                if (CurrentConnectViewModel == null) return string.Empty;

                if (CurrentConnectViewModel == DummyConnectViewModel)
                {
                    return DummyConnectViewModel.Header;
                }

                if (CurrentConnectViewModel == BluetoothConnectViewModel)
                {
                    // When Bluetooth is current but off, the NFC child's header is shown if NFC is
                    // on; if neither is on, a fixed message is shown.
                    if (!BluetoothConnectViewModel.IsConnectionEnabled)
                    {
                        if (NfcConnectViewModel == null || !NfcConnectViewModel.IsConnectionEnabled)
                        {
                            return "No available connection method";
                        }

                        return NfcConnectViewModel.Header;
                    }

                    return BluetoothConnectViewModel.Header;
                }

                // Reaching this point means NFC is current, since the placeholder and Bluetooth
                // cases returned above.
                if (!NfcConnectViewModel.IsConnectionEnabled)
                {
                    return "NFC not available";
                }

                return NfcConnectViewModel.Header;
            }
        }

        public string ScanAnimationImage
        {
            get => m_ScanAnimationImage;
            set => SetProperty(ref m_ScanAnimationImage, value);
        }

        public string[] AnimationImages
        {
            get
            {
                // Example: Bluetooth on with NFC on in passive mode gives the combined frames; NFC
                // in manual scan mode gives Bluetooth frames; Bluetooth off with NFC on gives NFC
                // frames; both off, or no children, gives the generic frames.
                if (BluetoothConnectViewModel?.IsConnectionEnabled ?? false)
                {
                    if (NfcConnectViewModel?.IsConnectionEnabled ?? false)
                    {
                        if (NfcConnectViewModel?.IsManualScanRequired == false)
                        {
                            return m_BleNfcAnimationImages;
                        }
                    }

                    return m_BleAnimationImages;
                }

                if (NfcConnectViewModel?.IsConnectionEnabled ?? false)
                {
                    return m_NfcAnimationImages;
                }

                return m_EmptyAnimationImages;
            }
        }

        #region --- Public Events ---

        public event EventHandler IsActiveChanged;

        #endregion

        #region --- Constructor ---

        public ConnectViewModel(
            INavigationService navigationService,
            IEventAggregator eventAggregator,
            INewPermissionsService permissionsService,
            IConnectionServiceProvider connectionServiceProvider,
            ISettingsService settingsService,
            DeviceFactory deviceViewModelFactory,
            IDialogService dialogService,
            IProjectService projectService)
            : base(navigationService, eventAggregator)
        {
            m_ConnectionServiceProvider = connectionServiceProvider;
            m_ProjectService = projectService;
            m_SettingsService = settingsService;
            m_DeviceViewModelFactory = deviceViewModelFactory;
            m_DialogService = dialogService;
            m_PermissionsService = permissionsService;


            // SwitchConnectionTypeCommand has no can-execute check; SwitchConnectionType returns
            // early unless both children exist.
            ShowBluetoothSettingsCommand = new DelegateCommand(ShowBluetoothSettings);
            ShowNfcSettingsCommand = new DelegateCommand(ShowNfcSettings);
            SwitchConnectionTypeCommand = new DelegateCommand(SwitchConnectionType);

            // The Bluetooth child is built only when a Bluetooth service exists and the NFC child
            // only when the NFC service reports support; the placeholder is always built.
            if (m_ConnectionServiceProvider.BluetoothConnectionService != null)
            {
                BluetoothConnectViewModel = new BluetoothConnectViewModel(
                    navigationService,
                    m_ConnectionServiceProvider.BluetoothConnectionService,
                    m_SettingsService,
                    m_DeviceViewModelFactory,
                    m_DialogService,
                    m_ProjectService,
                    m_PermissionsService);
            }

            if (m_ConnectionServiceProvider.NfcConnectionService != null && m_ConnectionServiceProvider.NfcConnectionService.IsNfcSupported)
            {
                NfcConnectViewModel = new NfcConnectViewModel(
                    navigationService,
                    eventAggregator,
                    m_ConnectionServiceProvider.NfcConnectionService,
                    m_SettingsService,
                    m_DeviceViewModelFactory,
                    m_DialogService,
                    m_ProjectService);
                // The NFC child is watched for its whole lifetime and not only while current, so a
                // change in NFC availability refreshes the header, flags and animation even while
                // Bluetooth is shown.
                NfcConnectViewModel.PropertyChanged += NfcConnectViewModel_PropertyChanged;
            }

            DummyConnectViewModel = new DummyConnectViewModel(_NavigationService, m_SettingsService, m_DialogService, connectionServiceProvider.NfcConnectionService);

            // m_StopAnimationImage is displayed once the animation stops; AnimationImages chooses
            // among the four frame sets.
            m_StopAnimationImage = IconFonts.ScanAnimationEmpty;
            m_EmptyAnimationImages = new[]
            {
                IconFonts.ScanAnimation_1,
                IconFonts.ScanAnimation_2,
                IconFonts.ScanAnimation_3
            };
            m_BleAnimationImages = new[]
            {
                IconFonts.ScanBluetoothAnimation_1,
                IconFonts.ScanBluetoothAnimation_2,
                IconFonts.ScanBluetoothAnimation_3
            };
            m_BleNfcAnimationImages = new[]
            {
                IconFonts.ScanBluetoothNfcAnimation_1,
                IconFonts.ScanBluetoothNfcAnimation_2,
                IconFonts.ScanBluetoothNfcAnimation_3
            };
            m_NfcAnimationImages = new[]
            {
                IconFonts.ScanNfcAnimation_1,
                IconFonts.ScanNfcAnimation_2,
                IconFonts.ScanNfcAnimation_3
            };

            Title = DefaultTitle;
        }

        #endregion

        #region --- Overrides ---

        private void NfcConnectViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // UpdateAnimation goes by the current child's IsAnimating, so this only re-evaluates
            // the state after the NFC child changes.
            UpdateAnimation();
            RaisePropertyChanged(nameof(Header));
            RaisePropertyChanged(nameof(IsNfcDisabled));
            RaisePropertyChanged(nameof(SwitchConnectionTypeText));
            RaisePropertyChanged(nameof(IsConnectionTypeSwitchPossible));
        }

        private void CurrentConnectViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // IsWorkInProgress mirrors the current child on every change to any of its properties.
            IsWorkInProgress = CurrentConnectViewModel.IsWorkInProgress;
            UpdateAnimation();
            RaisePropertyChanged(nameof(Header));
            RaisePropertyChanged(nameof(IsBluetoothActiveAndDisabled));
            RaisePropertyChanged(nameof(IsBluetoothActiveAndEnabled));
            RaisePropertyChanged(nameof(IsBluetoothActive));
            RaisePropertyChanged(nameof(IsNfcManualScanActive));
            RaisePropertyChanged(nameof(IsNfcDisabled));
            RaisePropertyChanged(nameof(SwitchConnectionTypeText));
            RaisePropertyChanged(nameof(IsConnectionTypeSwitchPossible));
            RaisePropertyChanged(nameof(IsSaving));
        }


        /// <summary>
        /// Occurs when page is navigated to.
        /// </summary>
        protected override async void OnNavigatedTo(INavigationParameters parameters)
        {
            // Initialization runs only on first navigation; returning via Back re-enables the
            // existing child, listens for a tag again and restarts the Bluetooth scan.
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                // The Bluetooth service is dereferenced here and again during selection, so this
                // path expects the provider to supply one.
                await m_ConnectionServiceProvider.BluetoothConnectionService.CheckBluetoothAdapter();
                
                // Cleared so that a tag switch from an earlier visit does not hide the switch
                // option.
                m_NfcSwitchOnTag = false;

                // Action is parsed case-insensitively, before the method is chosen, so the child
                // gets it at assignment; a missing or unknown "Action" parameter throws here.
                var action = Enum.Parse<ConnectDeviceAction>((string)parameters["Action"], true);
                ConnectDeviceArguments = new ConnectDeviceArguments(action);
                ConnectDeviceAction = ConnectDeviceArguments.ConnectDeviceAction;

                await InitializeConnectionMethodAsync();

                // Shows a frame from the set that matches the availability found during selection,
                // before the chosen child is enabled.
                ScanAnimationImage = AnimationImages[m_CurrentAnimationImageIndex];

                await CurrentConnectViewModel.EnableAsync();

                // With an open project, each child gets its device view model and the parsed
                // action, after the starting child has been chosen and enabled.
                if (m_ProjectService.CurrentProject != null)
                {
                    BluetoothConnectViewModel.DeviceViewModel = m_ProjectService.CurrentProject.DeviceViewModel;
                    BluetoothConnectViewModel.ConnectDeviceAction = ConnectDeviceAction;

                    if (NfcConnectViewModel != null)
                    {
                        NfcConnectViewModel.DeviceViewModel = m_ProjectService.CurrentProject.DeviceViewModel;
                        NfcConnectViewModel.ConnectDeviceAction = ConnectDeviceAction;

                        // Monitoring forces Bluetooth. Otherwise a device whose
                        // IsBluetoothConnectionSupported is exactly false forces NFC, while a null
                        // device or a null flag keeps the child that was selected.
                        if (action == ConnectDeviceAction.Monitoring)
                        {
                            await SwitchCurrentViewModelAsync(BluetoothConnectViewModel);
                        }
                        else if (CurrentConnectViewModel != NfcConnectViewModel &&
                                 m_ProjectService.CurrentProject.DeviceViewModel?.Device?.IsBluetoothConnectionSupported == false)
                        {
                            await SwitchCurrentViewModelAsync(NfcConnectViewModel);
                        }
                    }
                }
                else
                {
                    // Without a project, any device left on the children from earlier is cleared.
                    BluetoothConnectViewModel.DeviceViewModel = null;
                    BluetoothConnectViewModel.ConnectDeviceAction = ConnectDeviceAction;

                    if (NfcConnectViewModel != null)
                    {
                        NfcConnectViewModel.DeviceViewModel = null;
                        NfcConnectViewModel.ConnectDeviceAction = ConnectDeviceAction;
                    }
                }
            }
            else if (parameters.GetNavigationMode() == NavigationMode.Back)
            {
                await CurrentConnectViewModel.EnableAsync();

                if ((CurrentConnectViewModel != NfcConnectViewModel) && (NfcConnectViewModel != null))
                {
                    m_ConnectionServiceProvider.NfcConnectionService.TagReceived += NfcConnectionService_TagReceived;
                }

                if (CurrentConnectViewModel == BluetoothConnectViewModel)
                {
                    // Restarts the Bluetooth scan, then lets UpdateAnimation follow whatever
                    // IsAnimating the child now reports.
                    BluetoothConnectViewModel.ScanCommand.Execute();
                    UpdateAnimation();
                }
            }
            

            // Because the method is async void, the caller resumes at the first await, and the
            // base call runs only after the awaited steps complete.
            base.OnNavigatedTo(parameters);
        }

        /// <summary>
        /// Occurs when page is navigated away from.
        /// </summary>
        protected override async void OnNavigatedFrom(INavigationParameters parameters)
        {
            // Children are disabled when the page is left; the tag subscription is removed too,
            // since re-entry, as New or Back, subscribes again.
            await CurrentConnectViewModel.DisableAsync();

            if (NfcConnectViewModel != null)
            {
                m_ConnectionServiceProvider.NfcConnectionService.TagReceived -= NfcConnectionService_TagReceived;
            }

            base.OnNavigatedFrom(parameters);
        }

        /// <summary>
        /// Does no setup and completes after a 10 ms delay; the real setup runs in OnNavigatedTo on
        /// a New navigation.
        /// </summary>
        Task IInitializeAsync.InitializeAsync(INavigationParameters parameters)
        {
            return Task.Delay(10);
        }

        #endregion

        #region --- Private Helpers ---

        private async void ShowBluetoothSettings()
        {
            // DoneURI=back goes to the permission page; returning here by Back runs the Back
            // branch of OnNavigatedTo, which re-enables the child and restarts the scan.
            await NavigateAsync("PermissionView?DoneURI=back");
        }

        private void ShowNfcSettings()
        {
            // Hands off to the NFC child, which has to exist when the command runs.
            NfcConnectViewModel.ShowSettings();
        }

        private async Task SwitchCurrentViewModelAsync(ConnectViewModelBase newViewModel)
        {
            // Switching to the child that is already current does nothing.
            if (newViewModel == CurrentConnectViewModel) return;

            newViewModel.ConnectDeviceAction = CurrentConnectViewModel.ConnectDeviceAction;
            newViewModel.ConnectDeviceArguments = CurrentConnectViewModel.ConnectDeviceArguments;

            var oldViewModel = CurrentConnectViewModel;
            // The order is fixed: the new child becomes current first, which deactivates and
            // unsubscribes the old one, then the old child is disabled, and only after that the
            // new one is enabled.
            CurrentConnectViewModel = newViewModel;

            await oldViewModel.DisableAsync();
            await newViewModel.EnableAsync();
        }
        
        private void InitNfcViewModel()
        {
            // On Android the placeholder becomes current and the flag is set. Since the
            // placeholder is not the NFC child, the caller then subscribes TagReceived, and the
            // first tag read swaps in the NFC child. On other platforms the NFC child becomes
            // current at once.
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                CurrentConnectViewModel = DummyConnectViewModel;
                m_NfcSwitchOnTag = true;
            }
            else
            {
                CurrentConnectViewModel = NfcConnectViewModel;
            }
        }

        /// <summary>
        ///  Initializes the connection method by the following priority:
        ///  1. If NFC is switched ON and an active NFC tag is discovered -> NFC
        ///  2. If Bluetooth is set as the connection method in the Settings and Bluetooth is switched ON -> Bluetooth
        ///  3. If Bluetooth is ON and NFC is ON -> Bluetooth
        ///  4. If NFC is set as connection method in Settings and NFC is ON -> NFC
        ///  5. If NFC is ON -> NFC
        ///  6. If Bluetooth is ON -> Bluetooth
        ///  7. Default -> NFC
        /// </summary>
        private async Task InitializeConnectionMethodAsync()
        {
            // Queried before any branch, so the Bluetooth service is asked even when NFC decides
            // the result.
            var isBluetoothEnabled =
                await m_ConnectionServiceProvider.BluetoothConnectionService.GetBluetoothEnabledAsync();

            // Without an NFC child, Bluetooth is chosen whatever its state, and no tag listener is
            // attached below.
            if (NfcConnectViewModel == null)
            {
                // no NFC support
                CurrentConnectViewModel = BluetoothConnectViewModel;
            }
            else if (m_ConnectionServiceProvider.NfcConnectionService.IsNfcEnabled &&
                     await m_ConnectionServiceProvider.NfcConnectionService.HasActiveDeviceAsync())
            {
                // active NFC tag, switch to NFC
                CurrentConnectViewModel = NfcConnectViewModel;
                // Marks a choice made because of a tag, which hides the switch option while NFC
                // stays current.
                m_NfcSwitchOnTag = true;
            }
            else if (m_SettingsService.ConnectionType == Utilities.ConnectionType.Bluetooth && isBluetoothEnabled)
            {
                // Bluetooth is the preferred connection method
                CurrentConnectViewModel = BluetoothConnectViewModel;
            }
            else if (isBluetoothEnabled &&
                     m_ConnectionServiceProvider.NfcConnectionService.IsNfcEnabled)
            {
                // NFC and Bluetooth are enabled, Bluetooth has priority
                CurrentConnectViewModel = BluetoothConnectViewModel;
            }
            else if (m_SettingsService.ConnectionType == Utilities.ConnectionType.Nfc && 
                     m_ConnectionServiceProvider.NfcConnectionService.IsNfcEnabled)
            {
                // Example: Bluetooth on, NFC on, settings set to NFC and no active tag falls into
                // the both-enabled branch above and picks Bluetooth, so this branch only runs with
                // Bluetooth off.
                InitNfcViewModel();
            }
            else if (m_ConnectionServiceProvider.NfcConnectionService.IsNfcEnabled)
            {
                InitNfcViewModel();
            }
            else if (isBluetoothEnabled)
            {
                CurrentConnectViewModel = BluetoothConnectViewModel;
            }
            else
            {
                // With neither radio on, NFC is still the default, through the placeholder on
                // Android.
                InitNfcViewModel();
            }

            // Any current child other than the NFC child arms the tag listener;
            // NfcConnectionService_TagReceived removes it again on the first tag.
            if ((CurrentConnectViewModel != NfcConnectViewModel) && (NfcConnectViewModel != null))
            {
                m_ConnectionServiceProvider.NfcConnectionService.TagReceived += NfcConnectionService_TagReceived;
            }
        }
        
        private async void SwitchConnectionType()
        {
            // Both children are required; otherwise the command does nothing.
            if (NfcConnectViewModel == null || BluetoothConnectViewModel == null) return;

            // The choice is stored as the settings preference before switching, so the next New
            // navigation's selection sees it. From the placeholder, the switch goes to NFC.
            if (CurrentConnectViewModel == NfcConnectViewModel)
            {
                m_SettingsService.ConnectionType = Utilities.ConnectionType.Bluetooth;
                await SwitchCurrentViewModelAsync(BluetoothConnectViewModel);
            }
            else
            {
                m_SettingsService.ConnectionType = Utilities.ConnectionType.Nfc;
                await SwitchCurrentViewModelAsync(NfcConnectViewModel);
            }
        }

        private void StartAnimation()
        {
            // Only one timer exists at a time; calling this while the animation runs keeps the
            // current cycle going.
            if (m_AnimationTimer == null)
            {
                // Fires once after 400 ms with no period; OnAnimationTimerTick re-arms it.
                m_AnimationTimer = new Timer(OnAnimationTimerTick, null, AnimationInterval, Timeout.Infinite);
            }
        }

        private async void StopAnimation()
        {
            if (m_AnimationTimer != null)
            {
                // Clearing the field also keeps a tick already in flight from re-arming, because
                // the tick checks the field on the UI thread.
                m_AnimationTimer.Dispose();
                m_AnimationTimer = null;
            }

            m_CurrentAnimationImageIndex = 0;

            // Async void, so callers continue before the stop image is set on the UI thread.
            await RunOnUIThreadAsync(() =>
            {
                ScanAnimationImage = m_StopAnimationImage;
            }).ConfigureAwait(false);
        }

        private void UpdateAnimation()
        {
            // Needs a current child; called from the change handlers and from the Back path.
            if (CurrentConnectViewModel.IsAnimating)
            {
                StartAnimation();
            }
            else
            {
                StopAnimation();
            }
        }

        private async void OnAnimationTimerTick(object state)
        {
            // Runs on a timer thread. Example: index 2 with three frames becomes 3 % 3 = 0. The
            // length comes from the set that applies now, so a change of set during a cycle keeps
            // the index in range.
            m_CurrentAnimationImageIndex++;
            m_CurrentAnimationImageIndex %= AnimationImages.Length;

            // The frame is shown and the timer re-armed on the UI thread, and only if StopAnimation
            // has not cleared the timer meanwhile, which ends the cycle after a stop.
            await RunOnUIThreadAsync(() =>
            {
                if (m_AnimationTimer != null)
                {
                    ScanAnimationImage = AnimationImages[m_CurrentAnimationImageIndex];
                    m_AnimationTimer.Change(AnimationInterval, Timeout.Infinite);
                }
            }).ConfigureAwait(false);
        }

        #endregion

        #region --- handling manual=>passive switch in NFC mode ---

        private async void NfcConnectionService_TagReceived(object sender, EventArgs e)
        {
            // Unsubscribing first limits each subscription to one switch; the Back branch of
            // OnNavigatedTo or the next selection attaches the handler again.
            m_ConnectionServiceProvider.NfcConnectionService.TagReceived -= NfcConnectionService_TagReceived;
            if (CurrentConnectViewModel != NfcConnectViewModel && NfcConnectViewModel != null)
            {
                // Recording the tag origin makes IsConnectionTypeSwitchPossible hide the switch
                // while NFC stays current, unless NFC needs a manual scan.
                m_NfcSwitchOnTag = true;
                await SwitchCurrentViewModelAsync(NfcConnectViewModel);
            }
        }

        /// <summary>
        /// Set when NFC is reached through a tag, or through the Android placeholder path; cleared
        /// on each New navigation.
        /// </summary>
        private bool m_NfcSwitchOnTag;

        #endregion
    }
}
