/*
 * Runs the Bluetooth scan-and-connect screen: it scans for devices, lists them, pairs with the one
 * the user picks and then carries out the requested ConnectDeviceAction (write, read or monitor,
 * reset to default, change password or start a simulation) on it. ConnectNewDevice stops the scan,
 * pairs and stores the device in the connection service and in settings, then dispatches on the
 * action; a ConnectionLost result closes the device and starts a new scan. Devices follows the
 * service's ScannedDevices through a CollectionChanged handler, and UpdateConnectedDevice marks
 * the connected entry by address. EnableAsync subscribes to service events and DisableAsync
 * unsubscribes, so the two calls come in pairs.
 */
using Prism.Commands;
using Prism.Navigation;
using MineTra.Data;
using MineTra.Devices.Utilities;
using MineTra.Enums;
using MineTra.Services;
using MineTra.ViewModels.Devices;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MineTra.Utilities;
using Xamarin.Essentials;

namespace MineTra.ViewModels
{
    public class BluetoothConnectViewModel : ConnectViewModelBase
    {
        /// <summary>
        /// Milliseconds, so 20000 is 20 seconds; StartScanAsync uses it as the due time of a
        /// one-shot timer that stops the scan.
        /// </summary>
        private const int ScanInterval = 20000;
        private const string DefaultTitle = "Scan and connect";

        private readonly IBluetoothConnectionService m_BluetoothConnectionService;
        private readonly DeviceFactory m_DeviceViewModelFactory;
        private readonly IProjectService m_ProjectService;
        private readonly INewPermissionsService m_PermissionsService;

        private bool m_IsConnecting;
        private ObservableCollection<BluetoothDeviceViewModel> m_Devices;
        /// <summary>
        /// Created anew by each StartScanAsync call; StopScanAsync disposes it and sets it to null.
        /// </summary>
        private Timer m_ScanTimer;
        /// <summary>
        /// Times named spans through matching BeginTask/EndTask calls using the same label.
        /// </summary>
        TaskTimer m_TaskTimer;

        public BluetoothConnectViewModel(INavigationService navigationService, IBluetoothConnectionService bluetoothConnectionService, ISettingsService settingsService, DeviceFactory deviceViewModelFactory, IDialogService dialogService, IProjectService projectService, INewPermissionsService permissionsService) :
            base(navigationService, settingsService, dialogService)
        {
            m_TaskTimer = new TaskTimer();

            m_BluetoothConnectionService = bluetoothConnectionService;
            m_ProjectService = projectService;
            m_DeviceViewModelFactory = deviceViewModelFactory;
            m_PermissionsService = permissionsService;

            ConnectCommand = new DelegateCommand<BluetoothDeviceViewModel>(ConnectNewDevice, CanConnectDevice);
            // CanScan is the only can-execute check for scanning, so the command follows the busy,
            // connecting and Bluetooth-enabled state.
            ScanCommand = new DelegateCommand(Scan, () => CanScan);
            Title = DefaultTitle;
            Header = "Select Modem";
        }

        public DelegateCommand<BluetoothDeviceViewModel> ConnectCommand { get; private set; }
        
        public ObservableCollection<BluetoothDeviceViewModel> Devices
        {
            get => m_Devices;
            set => SetProperty(ref m_Devices, value);
        }

        public bool IsConnecting
        {
            get => m_IsConnecting;
            set
            {
                // SetProperty returns false when the value is unchanged, so CanScan is re-notified
                // only on a real change.
                if (!SetProperty(ref m_IsConnecting, value))
                {
                    return;
                }

                RaisePropertyChanged(nameof(CanScan));
            }
        }

        /// <summary>
        /// Computed with no backing field, so its change notification comes from the IsConnecting
        /// setter and from OnIsWorkInProgressChanged.
        /// </summary>
        public bool CanScan => !IsWorkInProgress && !IsConnecting && IsConnectionEnabled;

        public override void ShowSettings()
        {
           AppInfo.ShowSettingsUI();
        }

        protected override void OnIsWorkInProgressChanged()
        {
            // Raising CanScan here keeps the scan button in step each time IsWorkInProgress flips,
            // for example when a scan starts or stops.
            base.OnIsWorkInProgressChanged();
            RaisePropertyChanged(nameof(CanScan));
        }

        /// <summary>
        /// Runs as a command handler, so it is async void and turns every failure into a result,
        /// not a thrown exception. The result starts as Success, and only a final ConnectionLost
        /// leads to closing the device and rescanning.
        /// </summary>
        private async void ConnectNewDevice(BluetoothDeviceViewModel deviceViewModel)
        {
            m_TaskTimer.BeginTask("BLE ConnectNewDevice");
            IsConnecting = true;
            IsReadOrWriteWorkInProgress = true;
            var result = BluetoothConnectViewModelResult.Success;
            // Scanning is stopped before pairing starts; stopping resets the title and the busy
            // state, so both are set after it.
            await StopScanAsync();
            Title = "Connecting to device...";
            IsWorkInProgress = true;
            try
            {
                m_TaskTimer.BeginTask("BLE Connect Device");
                // Three cases: another device is connected, so it is disconnected and pairing
                // follows; the chosen device is connected but its link dropped, so the user is
                // told and the attempt ends; or the chosen device is still connected, so pairing
                // is skipped.
                var connectedDevice = m_BluetoothConnectionService.ConnectedDevice;
                if (connectedDevice != null)
                {
                    if (connectedDevice != deviceViewModel.Device)
                    {
                        m_BluetoothConnectionService.Disconnect();
                        connectedDevice = null;
                    }
                    else if(!connectedDevice.IsConnected)
                    {
                        await DialogService.AlertAsync("Connection Lost. Rescanning.");
                        result = BluetoothConnectViewModelResult.ConnectionLost;
                        // The throw only jumps to the catch block, which sets ConnectionLost again
                        // and leads to the shared cleanup.
                        throw new Exception("");
                    }
                }
                
                if (connectedDevice != deviceViewModel.Device)
                {
                    // A false result ends the attempt through the same throw-and-catch path as a
                    // dropped link.
                    bool isPaired = await deviceViewModel.Device.PairAsync();
                    if (isPaired == false)
                    {
                        await DialogService.AlertAsync(
                            $"Unable to connect with {deviceViewModel.Device.PresentationName}. Please make sure device is not already connected to anything.");
                        result = BluetoothConnectViewModelResult.ConnectionLost;
                        throw new Exception("");
                    }
                }
                m_TaskTimer.EndTask("BLE Connect Device");
                
                // The device is stored even before its link is checked, and the settings keep its
                // address as a string.
                m_BluetoothConnectionService.ConnectedDevice = deviceViewModel.Device;
                SettingsService.ConnectedDevice = deviceViewModel.Device.Address.ToString();
                UpdateConnectedDevice();

                // A link that dropped during pairing skips every action and leads straight to
                // cleanup.
                if (!m_BluetoothConnectionService.IsConnected)
                {
                    result = BluetoothConnectViewModelResult.ConnectionLost;
                }
                else if (ConnectDeviceAction == ConnectDeviceAction.Write)
                {
                    result = await WriteConfigurationAsync(m_BluetoothConnectionService.ConnectedDevice);
                }
                else if (ConnectDeviceAction == ConnectDeviceAction.Read || ConnectDeviceAction == ConnectDeviceAction.Monitoring)
                {
                    m_TaskTimer.BeginTask("Read BLE Config");
                    result = await ReadConfigurationAsync(deviceViewModel.Device);
                    m_TaskTimer.EndTask("Read BLE Config");
                }
                else if (ConnectDeviceAction == ConnectDeviceAction.ResetToDefault)
                {
                    result = await ResetToDefaultAsync(m_BluetoothConnectionService.ConnectedDevice);

                    if (result == BluetoothConnectViewModelResult.Success)
                    {
                        // Setting the action to Read makes ReadConfigurationAsync go to the
                        // configuration view after a reset. The value stays Read afterwards, which
                        // also changes what DisableAsync sets for ShouldDisconnectOnSleep.
                        ConnectDeviceAction = ConnectDeviceAction.Read;
                        result = await ReadConfigurationAsync(deviceViewModel.Device);
                    }
                }
                else if (ConnectDeviceAction == ConnectDeviceAction.ChangePassword)
                {
                    result = await ChangePasswordAsync(m_BluetoothConnectionService.ConnectedDevice);
                }
                else if (ConnectDeviceAction == ConnectDeviceAction.ConfigSimulation)
                {
                    result = await ConfigSimulationAsync(m_BluetoothConnectionService.ConnectedDevice, this.ConnectDeviceArguments);
                }
            }
            catch(Exception)
            {
                result = BluetoothConnectViewModelResult.ConnectionLost;
            }
            finally
            {
                // The finally block clears all four busy indicators whether the action finished,
                // failed or threw.
                Title = DefaultTitle;
                IsWorkInProgress = false;
                IsConnecting = false;
                IsReadOrWriteWorkInProgress = false;
            }

            m_TaskTimer.EndTask("BLE ConnectNewDevice");
            // Cleanup runs after the busy flags are cleared, because CloseCurrentDeviceAsync
            // starts a new scan that sets its own title and busy state.
            if (result == BluetoothConnectViewModelResult.ConnectionLost)
            {
                await CloseCurrentDeviceAsync();
            }
        }

        /// <summary>
        /// Closes the current device, rebuilds the list with connected devices first and then by
        /// name (connected B with unconnected A and C gives B, A, C), marks the connected entry
        /// again and starts scanning.
        /// </summary>
        private async Task CloseCurrentDeviceAsync()
        {
            m_BluetoothConnectionService.CloseConnectedDevice();
            var devices = m_BluetoothConnectionService.ScannedDevices.OrderByDescending(device => device.IsConnected).ThenBy(device => device.PresentationName);
            Devices = new ObservableCollection<BluetoothDeviceViewModel>(devices.Select(device => new BluetoothDeviceViewModel(device)));
            UpdateConnectedDevice();
            await StartScanAsync();
        }

        /// <summary>
        /// Checks the link, the target model and the manufacture id, then writes the configuration.
        /// A locked or password-protected reply leads to the unlock prompt loop and one more write.
        /// A null reply means no answer and maps to ConnectionLost; any other non-success code maps
        /// to Failure.
        /// </summary>
        private async Task<BluetoothConnectViewModelResult> WriteConfigurationAsync(BleDeviceBase bleDevice)
        {
            if (!m_BluetoothConnectionService.IsConnected || DeviceViewModel == null)
            {
                return BluetoothConnectViewModelResult.ConnectionLost;
            }

            if (string.IsNullOrEmpty(bleDevice.ManufactureId))
            {
                await DialogService.AlertAsync("Unable to identify connected transmitter.");
                return BluetoothConnectViewModelResult.ConnectionLost;
            }

            // The transmitter's manufacture id must match the metadata of the device model being
            // written, or nothing is sent.
            if (!DeviceViewModel.Device.Metadata.IsCompatibleManufactureId(bleDevice.ManufactureId))
            {
                await DialogService.AlertAsync("Incompatible transmitter for configuration");
                return BluetoothConnectViewModelResult.Failure;
            }

            var responseCode = await bleDevice.WriteConfigurationAsync(DeviceViewModel.Device.GetBluetoothConfiguration());
            if (responseCode == ResponseCode.ModeLocked || responseCode == ResponseCode.PasswordProtected)
            {
                var unlockResult = await UnlockDeviceAsync(bleDevice);
                if (unlockResult != BluetoothConnectViewModelResult.Success)
                {
                    return unlockResult;
                }

                responseCode = await bleDevice.WriteConfigurationAsync(DeviceViewModel.Device.GetBluetoothConfiguration());
            }

            if (responseCode != ResponseCode.Success)
            {
                if (responseCode != null)
                {
                    await DialogService.AlertAsync("Failed to write configuration");
                }
                else
                {
                    await DialogService.AlertAsync("Connection Lost.");
                }

                return responseCode == null ? BluetoothConnectViewModelResult.ConnectionLost : BluetoothConnectViewModelResult.Failure;
            }

            // UserSign is set before the identity configuration is built from the device, and the
            // identity is written only when that text is not empty.
            DeviceViewModel.Device.UserSign = SettingsService.UserSign;
            var identityConfig = DeviceViewModel.Device.GetBluetoothIdentityConfiguration();
            if (!string.IsNullOrEmpty(identityConfig))
            {
                responseCode = await bleDevice.WriteIdentityAsync(identityConfig);
                if (responseCode != ResponseCode.Success)
                {
                    if (responseCode != null)
                    {
                        await DialogService.AlertAsync("Failed to write configuration");
                    }
                    else
                    {
                        await DialogService.AlertAsync("Connection Lost.");
                    }

                    return responseCode == null ? BluetoothConnectViewModelResult.ConnectionLost : BluetoothConnectViewModelResult.Failure;
                }
            }

            IsSaving = true;
            // The short delay keeps the saving indicator on screen before the view goes back.
            await Task.Delay(750); // make sure the result is visible
            IsSaving = false;
            GoBack();
            return BluetoothConnectViewModelResult.Success;
        }

        /// <summary>
        /// First tries to unlock with the stored password and resets only if that works. If the
        /// unlock or the reset replies locked, protected or invalid password (for example an empty
        /// stored password giving InvalidPassword), the user is prompted through UnlockDeviceAsync
        /// and the reset is tried once more. There is no GoBack, because the caller goes on to read
        /// the configuration.
        /// </summary>
        private async Task<BluetoothConnectViewModelResult> ResetToDefaultAsync(BleDeviceBase bleDevice)
        {
            if (!m_BluetoothConnectionService.IsConnected || DeviceViewModel == null)
            {
                return BluetoothConnectViewModelResult.ConnectionLost;
            }

            if (string.IsNullOrEmpty(bleDevice.ManufactureId))
            {
                await DialogService.AlertAsync("Unable to identify connected transmitter.");
                return BluetoothConnectViewModelResult.ConnectionLost;
            }

            if (!DeviceViewModel.Device.Metadata.IsCompatibleManufactureId(bleDevice.ManufactureId))
            {
                await DialogService.AlertAsync("Incompatible transmitter for reset to default");
                return BluetoothConnectViewModelResult.Failure;
            }

            var responseCode = await bleDevice.UnlockDevice(SettingsService.Password);

            if (responseCode == ResponseCode.Success)
            {
                responseCode = await bleDevice.ResetToDefaultAsync();
            }

            if (responseCode == ResponseCode.ModeLocked || responseCode == ResponseCode.PasswordProtected || responseCode == ResponseCode.InvalidPassword)
            {
                var unlockResult = await UnlockDeviceAsync(bleDevice);

                if (unlockResult != BluetoothConnectViewModelResult.Success)
                {
                    // This alert appears for every unsuccessful unlock result, including a lost
                    // connection or a cancelled prompt.
                    await DialogService.AlertAsync("Incorrect Password.");
                    return unlockResult;
                }

                responseCode = await bleDevice.ResetToDefaultAsync();
            }

            if (responseCode != ResponseCode.Success)
            {
                if (responseCode != null)
                {
                    await DialogService.AlertAsync("Failed to reset to default");
                }
                else
                {
                    await DialogService.AlertAsync("Connection Lost.");
                }

                return responseCode == null ? BluetoothConnectViewModelResult.ConnectionLost : BluetoothConnectViewModelResult.Failure;
            }
          
            IsSaving = true;
            await Task.Delay(750); // make sure the result is visible
            IsSaving = false;
            return BluetoothConnectViewModelResult.Success;
        }

        /// <summary>
        /// Asks for the current password (pre-filled from settings) and a new one; cancelling
        /// either prompt goes back and returns Failure. Settings keep the new password only after
        /// the transmitter accepts it.
        /// </summary>
        private async Task<BluetoothConnectViewModelResult> ChangePasswordAsync(BleDeviceBase bleDevice)
        {
            if (!m_BluetoothConnectionService.IsConnected || DeviceViewModel == null)
            {
                return BluetoothConnectViewModelResult.ConnectionLost;
            }

            if (string.IsNullOrEmpty(bleDevice.ManufactureId))
            {
                await DialogService.AlertAsync("Unable to identify connected transmitter.");
                return BluetoothConnectViewModelResult.ConnectionLost;
            }

            if (!DeviceViewModel.Device.Metadata.IsCompatibleManufactureId(bleDevice.ManufactureId))
            {
                await DialogService.AlertAsync("Incompatible transmitter for Change Password");
                return BluetoothConnectViewModelResult.Failure;
            }

            string password = await GetPasswordAsync(SettingsService.Password, "Current Password");
            if (password == null)
            {
                GoBack();
                return BluetoothConnectViewModelResult.Failure;
            }

            string newPassword = await GetPasswordAsync("", "New Password");
            if (newPassword == null)
            {
                GoBack();
                return BluetoothConnectViewModelResult.Failure;
            }


            var responseCode = await bleDevice.ChangePasswordAsync(password, newPassword);
            // A null reply gives ConnectionLost with no alert here; the caller then closes the
            // device and rescans.
            if (responseCode != ResponseCode.Success)
            {
                if (responseCode != null)
                {
                    await DialogService.AlertAsync("Failed to change password");
                }

                return responseCode == null ? BluetoothConnectViewModelResult.ConnectionLost : BluetoothConnectViewModelResult.Failure;
            }

            SettingsService.Password = newPassword;

            IsSaving = true;
            await Task.Delay(750); // make sure the result is visible
            IsSaving = false;
            GoBack();
            return BluetoothConnectViewModelResult.Success;
        }

        /// <summary>
        /// The connection service does the work; this method only maps its result to an alert and,
        /// on success, shows the saving indicator and goes back.
        /// </summary>
        private async Task<BluetoothConnectViewModelResult> ConfigSimulationAsync(BleDeviceBase bleDevice, ConnectDeviceArguments connectDeviceArguments)
        {
            var simResult = await m_BluetoothConnectionService.ConfigSimulationAsync(bleDevice, connectDeviceArguments);

            if (simResult == BluetoothConnectViewModelResult.ConnectionLost)
            {
                await DialogService.AlertAsync("Unable to identify connected transmitter.");
            }
            else if (simResult == BluetoothConnectViewModelResult.Failure)
            {
                await DialogService.AlertAsync("Failed to start Simulation");
            }

            if (simResult != BluetoothConnectViewModelResult.Success)
            {
                return simResult;
            }

            IsSaving = true;
            await Task.Delay(750); // make sure the result is visible
            IsSaving = false;
            GoBack();
            return BluetoothConnectViewModelResult.Success;
        }

        /// <summary>
        /// Needs a manufacture id, an identity string and a configuration string. A missing one
        /// gives a "Connection Lost" alert if the link dropped and a device-specific alert
        /// otherwise; all three cases return ConnectionLost.
        /// </summary>
        private async Task<BluetoothConnectViewModelResult> ReadConfigurationAsync(BleDeviceBase bleDevice)
        {
            if (string.IsNullOrEmpty(bleDevice.ManufactureId))
            {
                if (!m_BluetoothConnectionService.IsConnected)
                {
                    await DialogService.AlertAsync("Connection Lost.");
                }
                else
                {
                    await DialogService.AlertAsync("Unable to identify connected transmitter.");
                }
                
                return BluetoothConnectViewModelResult.ConnectionLost;
            }

            var deviceInfo = await bleDevice.ReadIdentityAsync();
            if (string.IsNullOrEmpty(deviceInfo))
            {
                if (!m_BluetoothConnectionService.IsConnected)
                {
                    await DialogService.AlertAsync("Connection Lost.");
                }
                else
                {
                    await DialogService.AlertAsync("Failed to read configuration. Make sure the device is connected to a Transmitter");
                }
                
                return BluetoothConnectViewModelResult.ConnectionLost;
            }

            var configuration = await bleDevice.ReadConfigurationAsync();
            if (string.IsNullOrEmpty(configuration))
            {
                if (!m_BluetoothConnectionService.IsConnected)
                {
                    await DialogService.AlertAsync("Connection Lost.");
                }
                else
                {
                    await DialogService.AlertAsync("Failed to read configuration. Make sure the device is connected to a Transmitter");
                }

                return BluetoothConnectViewModelResult.ConnectionLost;
            }

            // Reading the status may fail on a locked device, so one unlock-and-retry is made. If
            // the status is still null the read goes on without it.
            DeviceStatusData deviceStatus = await m_BluetoothConnectionService.GetDeviceStatusAsync(SettingsService.Password, CancellationToken.None);
            if (deviceStatus == null)
            {
                // Unlock device and get status
                var connectionResult = await UnlockDeviceAsync(bleDevice);
                if (connectionResult == BluetoothConnectViewModelResult.Success)
                {
                    deviceStatus = await m_BluetoothConnectionService.GetDeviceStatusAsync(SettingsService.Password, CancellationToken.None);
                }
            }

            // The product id comes from the identity string read above, and together with the
            // command interface's manufacture id it picks the device model in the factory.
            var productId = bleDevice.CommandInterface.GetProductId(deviceInfo);
            if (string.IsNullOrEmpty(productId))
            {
                await DialogService.AlertAsync("Failed to read product id");
                return BluetoothConnectViewModelResult.Failure;
            }
            var manufactureId = bleDevice.CommandInterface.ManufactureId;

            // A null model means the factory could not build one from this data, so nothing opens.
            var deviceViewModel = m_DeviceViewModelFactory.CreateFromBluetoothConfiguration(manufactureId, productId, deviceInfo, configuration);
            if (deviceViewModel == null)
            {
                await DialogService.AlertAsync("Either the configuration data is corrupt or it contains data not supported by the app.");
                return BluetoothConnectViewModelResult.Failure;
            }

            if (deviceStatus != null)
            {
                deviceViewModel.Device.UpdateFromDeviceStatus(deviceStatus);
            }

            // Absolute URIs reset the navigation stack to NavigationPage/MainView plus the target
            // view. Read passes a project; Monitoring passes the connection service so the monitor
            // view can use the live link. Any other action returns Success without navigating.
            if (ConnectDeviceAction == ConnectDeviceAction.Read)
            {
                var navParams = new NavigationParameters()
                {
                    {
                        "project", new ProjectViewModel(deviceViewModel)
                    }
                };

                await m_NavigationService.NavigateAsync("/NavigationPage/MainView/" + deviceViewModel.ConfigurationViewUri, navParams);
            }
            else if (ConnectDeviceAction == ConnectDeviceAction.Monitoring)
            {
                var navParams = new NavigationParameters()
                {
                    {
                        "MonitorArguments", new MonitoringViewModelArguments(deviceViewModel, m_BluetoothConnectionService, false)
                    }
                };

                // Force device to use the saved Temp unit while monitoring
                deviceViewModel.Device.Unit = SettingsService.CurrentTemperatureUnit.Unit;

                await m_NavigationService.NavigateAsync("/NavigationPage/MainView/" + deviceViewModel.MonitorViewUri, navParams);
            }

            return BluetoothConnectViewModelResult.Success;
        }

        /// <summary>
        /// Blocks a second connect while one is running and ignores a null selection.
        /// </summary>
        private bool CanConnectDevice(BluetoothDeviceViewModel deviceViewModel)
        {
            return !IsConnecting && deviceViewModel != null;
        }

        public override async Task EnableAsync()
        {
            IsEnabled = true;

            // Clears the stored password, so the first unlock attempt of each visit uses an empty
            // password and normally leads to a prompt.
            SettingsService.Password = String.Empty;
            m_BluetoothConnectionService.BluetoothStatusChanged += OnBluetoothStatusChanged;
            IsConnectionEnabled = await m_BluetoothConnectionService.GetBluetoothEnabledAsync();

            // Initial list: connected devices first, then by name; later additions from
            // OnDevicesChanged are appended unsorted.
            var devices = m_BluetoothConnectionService.ScannedDevices.OrderByDescending(device => device.IsConnected).ThenBy(device => device.PresentationName);
            Devices = new ObservableCollection<BluetoothDeviceViewModel>(devices.Select(device => new BluetoothDeviceViewModel(device)));
            UpdateConnectedDevice();

            m_BluetoothConnectionService.ScannedDevices.CollectionChanged += OnDevicesChanged;

            // A stored device whose link has dropped is closed and a scan follows; otherwise a
            // scan starts only if Bluetooth is on and nothing is listed yet.
            if (m_BluetoothConnectionService.ConnectedDevice != null && !m_BluetoothConnectionService.IsConnected)
            {
                await CloseCurrentDeviceAsync();
            }
            else if (IsConnectionEnabled && Devices.Count == 0)
            {
                await StartScanAsync();
            }
        }

        public override async Task DisableAsync()
        {
            IsEnabled = false;
            m_BluetoothConnectionService.BluetoothStatusChanged -= OnBluetoothStatusChanged;
            m_BluetoothConnectionService.ScannedDevices.CollectionChanged -= OnDevicesChanged;
            await StopScanAsync();

            // Only disconnect device if not monitoring
            m_BluetoothConnectionService.ShouldDisconnectOnSleep = ConnectDeviceAction != ConnectDeviceAction.Monitoring;

            Devices?.Clear();
        }

        /// <summary>
        /// Scans only with location permission. When permission is missing it is requested, and
        /// scanning goes on only if it is granted. The location-enabled check runs on the branch
        /// where permission was already granted.
        /// </summary>
        private async Task StartScanAsync()
        {
            var hasPermissions = await m_PermissionsService.CheckLocationPermissionStatusAsync();
            if (hasPermissions != PermissionStatus.Granted)
            {
                await DialogService.AlertAsync("Location permission needed for Bluetooth to work.");

                var requestStatus = await m_PermissionsService.RequestLocationPermissionAsync();
                if (requestStatus != PermissionStatus.Granted)
                {
                    await DialogService.AlertAsync("Location permission not granted, bluetooth will not work.");
                    return;
                }
            }
            else if (!m_BluetoothConnectionService.IsLocationEnabled)
            {
                await DialogService.AlertAsync("Location not enabled, bluetooth will not work.");
                return;
            }

            Title = "Scanning for devices...";
            IsWorkInProgress = true;
            // Due time 20 s with an infinite period makes the timer fire once, calling
            // OnScanTimerTick on a thread-pool thread.
            m_ScanTimer = new Timer(OnScanTimerTick, null, ScanInterval, Timeout.Infinite);
            IsAnimating = true;
            await m_BluetoothConnectionService.StartScanAsync();
        }

        /// <summary>
        /// Mirrors only Reset and Add from the service's list; other change kinds leave Devices as
        /// it is. New entries are marked with UpdateConnectedDevice.
        /// </summary>
        private void OnDevicesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                Devices.Clear();
            }
            else if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var device in e.NewItems.OfType<BleDeviceBase>())
                {
                    Devices.Add(new BluetoothDeviceViewModel(device));
                }
                UpdateConnectedDevice();
            }
        }

        /// <summary>
        /// Exceptions from the service are swallowed, so the timer and the UI state are reset even
        /// if stopping fails.
        /// </summary>
        private async Task StopScanAsync()
        {
            m_TaskTimer.BeginTask("BLE StopScanAsync");
            try
            {
                // ConfigureAwait(false) lets the rest run off the UI thread, so the bound
                // properties are set back on it below.
                await m_BluetoothConnectionService.StopScanAsync().ConfigureAwait(false);
            }
            catch (Exception)
            { 
            }

            m_TaskTimer.EndTask("BLE StopScanAsync");
            // Disposing stops a pending tick; setting the field to null makes later calls skip
            // this step.
            if (m_ScanTimer != null)
            {
                m_ScanTimer.Dispose();
                m_ScanTimer = null;
            }
            // The timer tick or the ConfigureAwait(false) above can leave this code on a
            // background thread, so the bound properties are set through the UI thread.
            await RunOnUIThreadAsync(() =>
            {
                Title = DefaultTitle;
                IsAnimating = false;
                IsWorkInProgress = false;
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Timer callback; it must be void, so it is async void and passes control to
        /// StopScanAsync.
        /// </summary>
        private async void OnScanTimerTick(object state)
        {
            await StopScanAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Runs on the UI thread: it reads the Bluetooth state again and empties the list when
        /// Bluetooth is off. Only while the view is active does it rebuild the list in service
        /// order (unsorted) and scan, or stop scanning.
        /// </summary>
        private async void OnBluetoothStatusChanged(object sender, EventArgs e)
        {
            await RunOnUIThreadAsync(async () =>
            {
                IsConnectionEnabled = await m_BluetoothConnectionService.GetBluetoothEnabledAsync();
                if (!IsConnectionEnabled)
                {
                    Devices?.Clear();
                }
                if (IsActive)
                {
                    if (IsConnectionEnabled)
                    {
                        Devices = new ObservableCollection<BluetoothDeviceViewModel>(m_BluetoothConnectionService.ScannedDevices.Select(device=>new BluetoothDeviceViewModel(device)));
                        UpdateConnectedDevice();
                        await StartScanAsync();
                    }
                    else
                    {
                        await StopScanAsync();
                    }
                }
            }).ConfigureAwait(false);
        }
        /// <summary>
        /// Marks by address, not by reference, so an entry counts as connected when its device has
        /// the same address as the service's connected device.
        /// </summary>
        private void UpdateConnectedDevice()
        {
            foreach (var device in Devices)
            {
                if (device.Device.Address == m_BluetoothConnectionService.ConnectedDevice?.Address)
                {
                    device.IsConnectedDevice = true;
                }
                else
                {
                    device.IsConnectedDevice = false;
                }
            }
        }

        /// <summary>
        /// Tries the stored password first and stops on Success, on a null reply (ConnectionLost)
        /// or on any code other than InvalidPassword (Failure). On InvalidPassword it prompts with
        /// a title that becomes "Password is wrong" after the first round; a cancelled prompt
        /// returns Failure, otherwise it tries again.
        /// </summary>
        private async Task<BluetoothConnectViewModelResult> UnlockDeviceAsync(BleDeviceBase device)
        {
            string title = "Transmitter is locked";

            while (true)
            {
                // Each round uses SettingsService.Password again, so a new attempt differs only if
                // the prompt changed that setting.
                ResponseCode? responseCode = await device.UnlockDevice(SettingsService.Password);
                if (responseCode == ResponseCode.Success)
                {
                    return BluetoothConnectViewModelResult.Success;
                }
                if (responseCode == null)
                {
                    return BluetoothConnectViewModelResult.ConnectionLost;
                }

                if (responseCode != ResponseCode.InvalidPassword)
                {
                    return BluetoothConnectViewModelResult.Failure;
                }

                bool result = await GetPasswordAsync(title);
                if (!result)
                {
                    return BluetoothConnectViewModelResult.Failure;
                }

                title = "Password is wrong";
            }
        }

        private async void Scan()
        {
            // Closes every open device before scanning, so a manual rescan also drops any current
            // connection.
            m_BluetoothConnectionService.CloseAll();
            await StartScanAsync();
        }
    }
}
