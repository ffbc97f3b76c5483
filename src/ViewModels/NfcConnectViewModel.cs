/*
 * Drives an NFC page that waits for a tag and then reads, writes, resets, changes the password of,
 * or starts or stops a simulation on the device, as chosen by ConnectDeviceAction. StartScan runs
 * a loop that calls one operation method per pass. Each operation connects through the NFC
 * connection service, builds a command processor for the tag, and returns whether scanning is
 * finished (true) or should go on (false). The operations share one CancellationTokenSource field,
 * which StopScanAsync and each operation's cleanup cancel and clear, so disabling the page or
 * losing NFC ends a pending connect. When the service requires manual scans, errors and alerts go
 * through EndManualScan, and write mode stops after each pass and offers a button to write another
 * device.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Prism.Events;
using Prism.Navigation;
using Console = System.Console;
using MineTra.Data;
using MineTra.Enums;
using MineTra.Services;
using MineTra.Transmitters;
using MineTra.Utilities;
using Prism.Commands;
using MineTra.Devices.Utilities;
using MineTra.ViewModels.Devices;

namespace MineTra.ViewModels
{
    /// <summary>
    /// Builds on ConnectViewModelBase, which supplies the navigation, settings and dialog services
    /// and the IsEnabled, IsWorkInProgress, IsSaving and related flags this class toggles.
    /// </summary>
    public class NfcConnectViewModel : ConnectViewModelBase
    {
        private const int AnimationInterval = 400;
        /// <summary>
        /// Restored by StopScanAsync and by StartScan's cleanup whenever scanning stops.
        /// </summary>
        private const string DefaultTitle = "Scan and connect";
        private readonly INfcConnectionService m_NfcConnectionService;
        private readonly DeviceFactory m_DeviceViewModelFactory;
        private readonly IProjectService m_ProjectService;
        /// <summary>
        /// True from the start of a StartScan run until its finally block; it feeds CanScan so the
        /// Scan command stays disabled during a run.
        /// </summary>
        private bool m_IsConnecting;
        /// <summary>
        /// Shared by every operation for its pending ConnectAsync call. Cancelling it aborts the
        /// wait for a tag, and it is set to null once an operation is done with it so a later
        /// Cancel does not reach it.
        /// </summary>
        private CancellationTokenSource m_CancellationTokenSource;
        /// <summary>
        /// The tag last written successfully in write mode. A later connect that returns this same
        /// object is treated as the same tag still at the reader and is not written again.
        /// </summary>
        private INfcDevice m_PreviousDevice;
        /// <summary>
        /// Backing field for State; set only through the State property so the header and commands
        /// follow it.
        /// </summary>
        private NfcConnectViewModelState m_State;
        /// <summary>
        /// Marks the start and end of the read and write operations under a named task.
        /// </summary>
        private TaskTimer m_TaskTimer = new TaskTimer();

        public NfcConnectViewModel(INavigationService navigationService, IEventAggregator eventAggregator,
            INfcConnectionService nfcConnectionService, ISettingsService settingsService,
            DeviceFactory deviceViewModelFactory, IDialogService dialogService, IProjectService projectService) : base(navigationService, settingsService, dialogService)
        {
            // NFC availability is copied once below and then kept current by the PropertyChanged
            // handler.
            m_NfcConnectionService = nfcConnectionService;
            this.m_ProjectService = projectService;
            m_DeviceViewModelFactory = deviceViewModelFactory;
            IsConnectionEnabled = m_NfcConnectionService.IsNfcEnabled;

            m_NfcConnectionService.PropertyChanged += NfcConnectionService_PropertyChanged;

            // CanScan is re-evaluated only when RaiseCanExecuteChanged is called, which the
            // IsConnecting setter and OnIsWorkInProgressChanged do.
            ScanCommand = new DelegateCommand(Scan, CanScan);

            Title = DefaultTitle;
        }

        /// <summary>
        /// Only IsNfcEnabled changes matter here. When NFC becomes available while the page is
        /// active, scanning restarts; when it goes away, StopScanAsync cancels the connect that is
        /// still waiting.
        /// </summary>
        private async void NfcConnectionService_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(INfcConnectionService.IsNfcEnabled))
            {
                IsConnectionEnabled = m_NfcConnectionService.IsNfcEnabled;
                if (IsActive && IsConnectionEnabled)
                {
                    // Passing true makes StartScan stop any scan already pending before it starts
                    // a new one.
                    StartScan(true);
                }
                else if (IsActive)
                {
                    await StopScanAsync();
                }
            }
        }

        /// <summary>
        /// Setting the state also rebuilds the header text and the two action commands. Both
        /// commands are cleared first, so only WriteAnother ever exposes them; every other state
        /// leaves the page without Run and Cancel actions.
        /// </summary>
        private NfcConnectViewModelState State
        {
            get => m_State;
            set
            {
                SetProperty(ref m_State, value);
                CancelCommand = null;
                RunCommand = null;
                switch (m_State)
                {
                    case NfcConnectViewModelState.Processing:
                        Header = "Processing. Keep close to Device";
                        break;

                    case NfcConnectViewModelState.WriteAnother:
                        // With manual scanning the user must press Run to start the next scan, so
                        // the header leaves out the hint to move to the next device; with
                        // automatic scanning the loop is already waiting for the next tag.
                        Header = m_NfcConnectionService.IsNfcManualScanRequired ? "Write to another one?" : "Write to another one? Move to next Device";
                        if (m_NfcConnectionService.IsNfcManualScanRequired)
                            RunCommand = new DelegateCommand(Scan);
                        CancelCommand = new DelegateCommand(GoBack);
                        break;

                    case NfcConnectViewModelState.None:
                        Header = "Move close to Device";
                        break;

                    default:
                        Header = "Move close to Device";
                        break;
                }
            }
        }

        public override void ShowSettings()
        {
        }

        public bool IsManualScanRequired => m_NfcConnectionService.IsNfcManualScanRequired;

        public bool IsConnecting
        {
            get => m_IsConnecting;
            set
            {
                // SetProperty returns false when the value is unchanged, so the command is only
                // re-queried on a real change.
                if (!SetProperty(ref m_IsConnecting, value)) return;
                ScanCommand.RaiseCanExecuteChanged();
            }
        }

        protected override void OnIsWorkInProgressChanged()
        {
            // IsWorkInProgress is part of CanScan, so the Scan command has to be re-queried
            // whenever the base class reports a change.
            base.OnIsWorkInProgressChanged();
            ScanCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// return value is false on processing errors and true on user abort
        /// </summary>
        /// <returns>return value is false on processing errors and true on user abort</returns>
        private async Task<bool> WriteConfigurationAsync()
        {
            // Declared outside the loop so that, after a successful write, the tag can be stored
            // as m_PreviousDevice below, and so the finally block can close it.
            INfcDevice device = null;
            try
            {
                // The user sign from settings is stamped on the device model before any write
                // configuration is built from it.
                DeviceViewModel.Device.UserSign = SettingsService.UserSign;

                bool tryAgain = true;
                // Each pass builds a fresh configuration and waits for a tag. Tag loss, and a
                // password entered after an InvalidPassword response, lead to another pass; other
                // failures return.
                while (tryAgain && IsEnabled)
                {
                    var nfcConfiguration = DeviceViewModel.Device.GetNfcConfigurationForWrite();
                    try
                    {
                        int processStep = 0;
                        Exception failedReason = null;
                        try
                        {
                            m_CancellationTokenSource = new CancellationTokenSource();
                            device = await m_NfcConnectionService.ConnectAsync(m_CancellationTokenSource.Token);
                            // The source is cleared as soon as the connect finishes, so later
                            // Cancel calls in this pass no longer reach it.
                            m_CancellationTokenSource = null;

                            // we still have same device
                            if (device == m_PreviousDevice)
                            {
                                // Returning false after a three-second pause makes StartScan call
                                // this method again, so a tag that is still present is polled at
                                // most once every three seconds and not written twice.
                                device.Close();
                                await Task.Delay(TimeSpan.FromSeconds(3f));
                                return false;
                            }
                            m_TaskTimer.BeginTask("NFC WriteConfigurationAsync");
                            State = NfcConnectViewModelState.Processing;
                            var commandProcessor = await NfcCommandProcessorFactory.CreateAsync(device);

                            // The tag's project id decides whether the configuration is written as
                            // is, rebuilt for a companion device, or rejected.
                            var manufactureID = await commandProcessor.GetProjectIdAsync(device);

                            // When companion device is used for downlink create new device associated with it and update settings from actual parent
                            if (DeviceViewModel.Device.Metadata.IsCompanionByManufactureId(manufactureID))
                            {
                                // Unlike ReadConfigurationAsync, this read passes an empty string
                                // as the password and ignores the factory's parse message; the
                                // configuration written is then taken from the rebuilt model
                                // rather than the page's model.
                                var result = await commandProcessor.ReadConfigurationAsync(device, "");
                                var sourceConfiguration = result.Configuration;

                                var sourceDeviceViewModel = m_DeviceViewModelFactory.CreateFromNfcConfiguration(manufactureID,
                                    sourceConfiguration, out var parseMessage);

                                sourceDeviceViewModel.Device.UpdateFromCompanionDevice(DeviceViewModel.Device);
                                nfcConfiguration = sourceDeviceViewModel.Device.GetNfcConfigurationForWrite();
                            }
                            else if (!DeviceViewModel.Device.Metadata.IsCompatibleManufactureId(manufactureID))
                            {
                                await AlertErrorAsync("Wrong type of Transmitter");
                                return false;
                            }

                            // Set only after the checks above, so the companion read and the
                            // rejection path run without the read/write indicator.
                            IsReadOrWriteWorkInProgress = true;

                            await commandProcessor.WriteConfigurationAsync(device, nfcConfiguration, SettingsService.Password);
                            // Clearing tryAgain ends the loop after this pass, and the success
                            // path below the loop runs.
                            tryAgain = false;
                            m_TaskTimer.EndTask("NFC WriteConfigurationAsync");
                            if (m_NfcConnectionService.IsNfcManualScanRequired)
                                m_NfcConnectionService.EndManualScan();
                        }
                        catch (NfcUnknownTagExcepetion exception)
                        {
                            // Failures are only recorded in the catch blocks and handled in the
                            // switch below, so the alerts and the password dialog run outside the
                            // catch blocks.
                            failedReason = exception;
                            processStep = 1;
                        }
                        catch (NfcException exception)
                        {
                            failedReason = exception;
                            processStep = 2;
                        }
                        catch (NfcUserCancelException)
                        {
                            // User cancel and timeout become NfcAbortExcepetion, which the outer
                            // handler rethrows; in StartScan it reaches the catch-all and ends the
                            // scanning loop.
                            throw new NfcAbortExcepetion();
                        }
                        catch (NfcTimeoutException)
                        {
                            throw new NfcAbortExcepetion();
                        }
                        catch (NfcTagLostExcepetion exception)
                        {
                            failedReason = exception;
                            processStep = 3;
                        }

                        switch (processStep)
                        {
                            //'NfcUnknownTagExcepetion'
                            case 1:
                                await AlertErrorAsync("Unknown NFC tag type");
                                return false;

                            case 2:
                                // InvalidPassword is the one NfcException response that retries:
                                // the device is closed and disconnected, the user is asked for a
                                // password, and break leads to another pass, which writes with
                                // SettingsService.Password again. Declining the dialog returns
                                // false.
                                var writeResultException = failedReason as NfcException;

                                m_CancellationTokenSource = null;
                                device?.Close();
                                IsReadOrWriteWorkInProgress = false;
                                if (writeResultException.Response.ResponseCode == ResponseCode.InvalidPassword)
                                {
                                    device?.DisconnectAsync();
                                    var ok = await GetPasswordAsync("Transmitter is locked");
                                    if (!ok)
                                        return false;
                                    break;
                                }

                                // A write-disabled configuration gets its own message instead of
                                // the raw response code.
                                if (nfcConfiguration.IsWriteDisabled)
                                {
                                    await AlertErrorAsync("NFC write is disabled for this Transmitter!");
                                    return false;
                                }

                                // The response code's enum name is split by SplitUpperCase and the
                                // pieces are joined with spaces to form the alert text.
                                var error = string.Join(" ", StringUtils.SplitUpperCase(writeResultException.Response.ResponseCode.ToString()));
                                await AlertErrorAsync("Failed to write configuration: " + error);
                                return false;

                            case 3:
                                // Tag loss only alerts and breaks, so the loop waits for the tag
                                // again.
                                await AlertErrorAsync("Tag Lost. Remember to keep close to Transmitter during processing");
                                break;
                        }
                        failedReason = null;
                    }
                    finally
                    {
                        // Runs after every pass, including early returns and thrown aborts: the
                        // header returns to its default, any pending connect is cancelled, the
                        // device is closed and the indicator is cleared.
                        State = NfcConnectViewModelState.None;
                        m_CancellationTokenSource?.Cancel();
                        m_CancellationTokenSource = null;
                        device?.Close();
                        IsReadOrWriteWorkInProgress = false;
                    }
                }

                // The loop also ends when the page is disabled; then nothing was written.
                if (tryAgain)
                {
                    return true;
                }
            }
            catch (TaskCanceledException)
            {
                // graceful cancel
                return true;
            }
            catch (NfcAbortExcepetion)
            {
                // Rethrown so that StartScan, not this method, decides how an abort ends scanning.
                throw;
            }
            catch (Exception)
            {
                // Any other exception returns false, so StartScan waits for a new tag.
                await AlertErrorAsync("Failed to write configuration");
                return false;
            }

            // Success path: a short saving indicator, then the WriteAnother state with its header,
            // and the written tag remembered for the same-device check above.
            IsSaving = true;
            await Task.Delay(750);
            IsSaving = false;

            State = NfcConnectViewModelState.WriteAnother;
            m_PreviousDevice = device;
            // The pause followed by false keeps StartScan looping for the next device; with manual
            // scanning StartScan ends its loop itself.
            await Task.Delay(TimeSpan.FromSeconds(3f));
            return false;
        }

        /// <summary>
        /// return value indicator whether to continue monitoring work
        /// </summary>
        /// <returns>false -> monitoring is not possible</returns>
        private async Task<bool> ReadConfigurationAsync()
        {
            // Filled only in Monitoring mode and checked only after the device model is built,
            // when choosing the monitor page.
            bool monitoringAvailable = false;
            // With manual scanning, monitoring is refused before any tag is read; returning true
            // ends StartScan's loop after GoBack.
            if (ConnectDeviceAction == ConnectDeviceAction.Monitoring && m_NfcConnectionService.IsNfcManualScanRequired)
            {
                await AlertAsync("NFC monitoring not supported", "Warning");
                GoBack();
                return true;
            }

            IDeviceViewModel deviceViewModel;
            try
            {
                // Declared outside the loop so the successful pass's configuration is available
                // after it and the finally block can close the device.
                INfcDeviceConfiguration configuration = null;
                bool tryAgain = true;
                INfcDevice device = null;

                while (tryAgain && IsEnabled)
                {
                    try
                    {
                        int processStep = 0;
                        Exception failedReason = null;
                        try
                        {
                            // Unlike the write path, the source stays set after the connect, so
                            // the finally block cancels it at the end of the pass.
                            m_CancellationTokenSource = new CancellationTokenSource();
                            device = await m_NfcConnectionService.ConnectAsync(m_CancellationTokenSource.Token);
                            State = NfcConnectViewModelState.Processing;

                            var commandProcessor = await NfcCommandProcessorFactory.CreateAsync(device);
                            if (ConnectDeviceAction == ConnectDeviceAction.Monitoring)
                                monitoringAvailable = await commandProcessor.IsMonitoringAvailable(device);
                            IsReadOrWriteWorkInProgress = true;

                            m_TaskTimer.BeginTask("NFC ReadConfigurationAsync");
                            var result = await commandProcessor.ReadConfigurationAsync(device, SettingsService.Password);
                            // Stale data only produces a warning; the configuration is still used.
                            if (!result.IsDataCurrent)
                                await AlertAsync("Configuration does not reflect what will be used once it gets power!", "Warning");

                            configuration = result.Configuration;
                            tryAgain = false;
                            if (m_NfcConnectionService.IsNfcManualScanRequired)
                                m_NfcConnectionService.EndManualScan();

                            m_TaskTimer.EndTask("NFC ReadConfigurationAsync");
                        }
                        catch (NfcUserCancelException)
                        {
                            throw new NfcAbortExcepetion();
                        }
                        catch (NfcTimeoutException exception)
                        {
                            // Here a timeout does not abort scanning as in write and reset: it
                            // becomes step 1, which alerts and returns false, so StartScan waits
                            // for another tag.
                            failedReason = exception;
                            processStep = 1;
                        }
                        catch (NfcUnknownTagExcepetion exception)
                        {
                            failedReason = exception;
                            processStep = 2;
                        }
                        catch (NfcException exception)
                        {
                            failedReason = exception;
                            processStep = 3;
                        }
                        catch (NfcTagLostExcepetion exception)
                        {
                            failedReason = exception;
                            processStep = 4;
                        }

                        switch (processStep)
                        {
                            case 1:
                                await AlertErrorAsync("Tag does not respond within specified time. please try again.");
                                return false;

                            //'NfcUnknownTagExcepetion'
                            case 2:
                                await AlertErrorAsync("Unknown NFC tag type");
                                return false;

                            //'NfcException'
                            case 3:
                                var readResultException = failedReason as NfcException;

                                m_CancellationTokenSource = null;
                                // In this path the device is closed only when it reports being
                                // connected.
                                if (device?.IsConnected ?? false)
                                    device.Close();
                                IsReadOrWriteWorkInProgress = false;
                                // InvalidPassword asks for a password and breaks to another pass,
                                // which reads with SettingsService.Password again; declining
                                // returns false.
                                if (readResultException.Response.ResponseCode == ResponseCode.InvalidPassword)
                                {
                                    device?.DisconnectAsync();
                                    var ok = await GetPasswordAsync("Transmitter is locked");
                                    if (!ok)
                                        return false;
                                    break;
                                }

                                await AlertErrorAsync("Failed to read configuration");
                                return false;

                            case 4:
                                // Tag loss only alerts and breaks, so the loop waits for the tag
                                // again.
                                await AlertErrorAsync("Tag Lost. Remember to keep close to Device during processing!");
                                break;
                        }
                        failedReason = null;
                    }
                    finally
                    {
                        // Runs after every pass, including early returns: resets the header,
                        // cancels the still-set source, closes the device and clears the
                        // indicator.
                        State = NfcConnectViewModelState.None;
                        m_CancellationTokenSource?.Cancel();
                        m_CancellationTokenSource = null;
                        device?.Close();
                        IsReadOrWriteWorkInProgress = false;
                    }
                }

                // The loop also ends when the page is disabled; then nothing was read.
                if (tryAgain)
                {
                    return true;
                }

                // One manufacture id is excluded from NFC monitoring even after a successful read;
                // the user is sent back and scanning ends.
                if (ConnectDeviceAction == ConnectDeviceAction.Monitoring && configuration.ManufactureId == "SC1904")
                {
                    await AlertAsync("NFC monitoring not supported on this product", "Info");
                    GoBack();
                    return true;
                }

                // The factory turns the raw configuration into a device model; on failure it
                // returns null and explains why in parseMessage.
                deviceViewModel = m_DeviceViewModelFactory.CreateFromNfcConfiguration(configuration.ManufactureId, configuration,
                        out var parseMessage);

                if (deviceViewModel == null)
                {
                    await AlertErrorAsync($"Failed to read configuration: \n{parseMessage}");
                    return false;
                }
            }
            catch (NfcAbortExcepetion)
            {
                // Aborts from user cancel, like task cancellation, end scanning without a message.
                return true;
            }
            catch (TaskCanceledException)
            {
                return true;
            }
            catch (Exception)
            {
                await AlertErrorAsync("Failed to read configuration");
                return false;
            }

            // Read mode opens the configuration page for a new project that wraps the device
            // model; the path ends with the model's own configuration view URI.
            if (ConnectDeviceAction == ConnectDeviceAction.Read)
            {
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("project", new ProjectViewModel(deviceViewModel));
                var url = "/NavigationPage/MainView/" + deviceViewModel.ConfigurationViewUri;
                await m_NavigationService.NavigateAsync(url, parameters);
            }
            else if (ConnectDeviceAction == ConnectDeviceAction.Monitoring)
            {
                // An empty MonitorViewUri means the model has no monitoring page. This check and
                // the next return true, which ends scanning without navigating.
                if (deviceViewModel.MonitorViewUri == "")
                {
                    await AlertErrorAsync("Monitoring is not supported for this device!");
                    return true;
                }
                if (!monitoringAvailable)
                {
                    await AlertErrorAsync("Monitoring is not possible when offline!");
                    return true;
                }
                NavigationParameters parameters = new NavigationParameters();
                // The monitor page receives the device model together with the NFC service, and
                // the device is switched to the user's temperature unit before navigating.
                parameters.Add("MonitorArguments", new MonitoringViewModelArguments(deviceViewModel, m_NfcConnectionService));
                var url = "/NavigationPage/MainView/" + deviceViewModel.MonitorViewUri;
                deviceViewModel.Device.Unit = SettingsService.CurrentTemperatureUnit.Unit;
                await m_NavigationService.NavigateAsync(url, parameters);
            }
            // Every path after a successful read returns true, so StartScan stops.
            return true;
        }

        public override Task EnableAsync()
        {
            // Repeated calls while already enabled do nothing.
            if (IsEnabled) return Task.CompletedTask;

            // The stored password is cleared, so each enable starts without one; then NFC
            // availability is refreshed, the state reset and scanning started.
            SettingsService.Password = string.Empty;
            IsEnabled = true;
            IsConnectionEnabled = m_NfcConnectionService.IsNfcEnabled;
            State = NfcConnectViewModelState.None;
            StartScan();
            return Task.CompletedTask;
        }

        public override async Task DisableAsync()
        {
            // Clearing IsEnabled makes each operation loop and StartScan's loop exit at their next
            // test, and StopScanAsync cancels a connect that is still waiting.
            IsEnabled = false;
            await StopScanAsync();
        }

        /// <summary>
        /// Being async void, it cannot be awaited; it runs until an operation reports it is done,
        /// the page is disabled or an exception escapes. It does nothing while NFC is off, and
        /// stopScan cancels any pending scan first.
        /// </summary>
        private async void StartScan(bool stopScan = true)
        {
            if (!IsConnectionEnabled) return;

            Title = "Scanning for devices...";
            if (stopScan)
                await StopScanAsync();

            // These flags mark the scan as running; IsConnecting and IsWorkInProgress also disable
            // the Scan command through CanScan until the finally block resets them.
            IsAnimating = true;
            IsWorkInProgress = true;
            IsConnecting = true;

            bool scanDone = false;

            try
            {
                while (!scanDone && IsEnabled)
                {
                    // ChangePassword, ConfigSimulation, Read and Monitoring continue
                    // straight to the loop test. Their result alone decides whether scanning goes
                    // on.
                    if (ConnectDeviceAction == ConnectDeviceAction.ChangePassword)
                    {
                        scanDone = await ChangePasswordAsync();
                        continue;
                    }
                    else if (ConnectDeviceAction == ConnectDeviceAction.ConfigSimulation)
                    {
                        scanDone = await ConfigSimulationAsync();
                        continue;
                    }
                    else if (ConnectDeviceAction == ConnectDeviceAction.ResetToDefault)
                    {
                        try
                        {
                            // A successful reset is followed by a read of the same device so the
                            // page shows the reset configuration. ConnectDeviceAction stays Read
                            // afterwards, so any later pass reads instead of resetting.
                            scanDone = await ResetToDefaultAsync();
                            if (scanDone)
                            {
                                //the reset works, now, reload the device to show
                                ConnectDeviceAction = ConnectDeviceAction.Read;
                                scanDone = await ReadConfigurationAsync();
                            }
                            
                        }
                        catch (NfcAbortExcepetion)
                        {
                            // Cancel or timeout during reset or the read that follows goes back
                            // and ends the loop.
                            GoBack();
                            scanDone = true;
                            continue;
                        }
                    }
                    else if (ConnectDeviceAction == ConnectDeviceAction.Read || ConnectDeviceAction == ConnectDeviceAction.Monitoring)
                    {
                        scanDone = await ReadConfigurationAsync();
                        continue;
                    }
                    else if (ConnectDeviceAction == ConnectDeviceAction.Write)
                    {
                        // Write returns false after each successful write, so without manual
                        // scanning the loop keeps writing each new tag. With manual scanning the
                        // loop ends after one pass, and the WriteAnother state offers Run to start
                        // a new scan.
                        scanDone = await WriteConfigurationAsync();
                        if (m_NfcConnectionService.IsNfcManualScanRequired)
                        {
                            scanDone = true;
                            State = NfcConnectViewModelState.WriteAnother;
                            continue;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            finally
            {
                // Cleanup after the loop ends, however it ended. An exception caught by the empty
                // catch above, such as NfcAbortExcepetion from WriteConfigurationAsync, ends
                // scanning without a message.
                Title = DefaultTitle;
                m_CancellationTokenSource?.Cancel();
                m_CancellationTokenSource = null;
                IsWorkInProgress = false;
                IsConnecting = false;
                IsReadOrWriteWorkInProgress = false;
                // The manual scan session is closed only if it is still active.
                if (m_NfcConnectionService.IsNfcManualScanRequired && m_NfcConnectionService.IsNfcManualScanActive)
                    m_NfcConnectionService.EndManualScan();
                // Also stops the animation and resets IsWorkInProgress on the UI thread.
                await StopScanAsync();
            }
        }

        private async Task<bool> ResetToDefaultAsync()
        {
            // Returns true when the reset was written or the user declined the password prompt,
            // and false after other errors; cancel and timeout leave as NfcAbortExcepetion for
            // StartScan.
            try
            {
                bool tryAgain = true;
                INfcDevice device = null;
                while (tryAgain && IsEnabled)
                {
                    try
                    {
                        int processStep = 0;
                        Exception failedReason = null;
                        try
                        {
                            m_CancellationTokenSource = new CancellationTokenSource();
                            device = await m_NfcConnectionService.ConnectAsync(m_CancellationTokenSource.Token);
                            State = NfcConnectViewModelState.Processing;

                            var commandProcessor = await NfcCommandProcessorFactory.CreateAsync(device);
                            IsReadOrWriteWorkInProgress = true;
                            // The reset uses the password stored in settings, which the password
                            // prompt below can replace before the next pass.
                            await commandProcessor.ResetToDefaultAsync(device, SettingsService.Password);
                            tryAgain = false;

                            IsSaving = true;
                            await Task.Delay(750);
                            IsSaving = false;
                        }
                        catch (TaskCanceledException)
                        {
                            // silent cancel
                            return false;
                        }
                        catch (NfcUserCancelException)
                        {
                            // Both user cancel and timeout become NfcAbortExcepetion, which the
                            // outer handler rethrows.
                            throw new NfcAbortExcepetion();
                        }
                        catch (NfcTimeoutException)
                        {
                            throw new NfcAbortExcepetion();
                        }
                        catch (NfcUnknownTagExcepetion exception)
                        {
                            failedReason = exception;
                            processStep = 1;
                        }
                        catch (NfcException exception)
                        {
                            failedReason = exception;
                            processStep = 2;
                        }
                        catch (NfcTagLostExcepetion exception)
                        {
                            failedReason = exception;
                            processStep = 3;
                        }

                        switch (processStep)
                        {
                            //'NfcUnknownTagExcepetion'
                            case 1:
                                await AlertErrorAsync("Unknown NFC tag type");
                                return false;

                            //'NfcException'
                            case 2:
                                var resetResultException = failedReason as NfcException;

                                m_CancellationTokenSource = null;
                                device?.Close();
                                IsReadOrWriteWorkInProgress = false;
                                // InvalidPassword prompts and breaks to another pass; declining
                                // here returns true, unlike write and read, where it returns
                                // false.
                                if (resetResultException.Response.ResponseCode == ResponseCode.InvalidPassword)
                                {
                                    device?.DisconnectAsync();
                                    var ok = await GetPasswordAsync("Transmitter is locked");
                                    if (!ok)
                                        return true;
                                    break;
                                }

                                // Other response codes end this attempt with false, so StartScan
                                // tries the reset again.
                                await AlertErrorAsync("Failed to reset the configuration");
                                return false;

                            //'NfcTagLostExcepetion'
                            case 3:
                                // Tag loss only alerts and breaks, so the loop waits for the tag
                                // again.
                                await AlertErrorAsync("Tag Lost. Remember to keep close to Device during processing");
                                break;
                        }
                        failedReason = null;
                    }
                    finally
                    {
                        // Runs after every pass, including early returns and aborts.
                        State = NfcConnectViewModelState.None;
                        m_CancellationTokenSource?.Cancel();
                        m_CancellationTokenSource = null;
                        device?.Close();
                        IsReadOrWriteWorkInProgress = false;
                    }
                }
            }
            catch (NfcAbortExcepetion)
            {
                throw;
            }
            catch (Exception)
            {
                await AlertErrorAsync("Failed to reset the configuration");
                return false;
            }

            return true;
        }


        /// <summary>
        /// Sends a start or a stop of the simulation, chosen by ConnectDeviceArguments, to the next
        /// tag. It always returns true, so StartScan runs it once; if a manual scan is already
        /// active it returns at once.
        /// </summary>
        private async Task<bool> ConfigSimulationAsync()
        {
            INfcDevice device = null;
            bool tryAgain = true;
            if (m_NfcConnectionService.IsNfcManualScanActive)
                return true;
            while (tryAgain && IsEnabled)
            {
                try
                {
                    State = NfcConnectViewModelState.None;
                        m_CancellationTokenSource = new CancellationTokenSource();
                        // The read/write indicator is set before waiting for a tag here, unlike
                        // the read and write paths.
                        IsReadOrWriteWorkInProgress = true;
                        device = await m_NfcConnectionService.ConnectAsync(m_CancellationTokenSource.Token);
                        State = NfcConnectViewModelState.Processing;

                        var commandProcessor = await NfcCommandProcessorFactory.CreateAsync(device);
                        // SimulationCurrent is passed only when starting.
                        if(ConnectDeviceArguments.SimulationDoStart)
                          await commandProcessor.StartSimulationAsync(device, ConnectDeviceArguments.SimulationCurrent);
                        else
                          await commandProcessor.StopSimulationAsync(device);

                        tryAgain = false;

                        IsSaving = true;
                        // With manual scanning the saving indicator stays up longer, 2500 ms
                        // instead of 750 ms.
                        await Task.Delay(m_NfcConnectionService.IsNfcManualScanRequired ? 2500 : 750);
                        IsSaving = false;
                }
                catch (NotImplementedException exception)
                {
                    // An unsupported operation shows the exception's own text, and the loop waits
                    // for a tag again.
                    await AlertErrorAsync(exception.Message);
                }
                catch (NfcUserCancelException)
                {
                    // User cancel, an unknown tag and a timeout all leave the page and end
                    // scanning.
                    GoBack();
                    return true;
                }
                catch (NfcUnknownTagExcepetion)
                {
                    await AlertErrorAsync("Unknown NFC tag type");
                    GoBack();
                    return true;
                }
                catch (NfcTimeoutException)
                {
                    GoBack();
                    return true;
                }
                catch (NfcTagLostExcepetion)
                {
                    // Tag loss alerts, and the loop waits for the tag again.
                    await AlertErrorAsync("Tag Lost. Remember to keep close to Device during processing!");
                }
                catch (Exception)
                {
                    // Any other failure alerts and retries; the finally block repeats the cleanup.
                    m_CancellationTokenSource = null;
                    device?.Close();
                    IsReadOrWriteWorkInProgress = false;
                    await AlertErrorAsync("Failed to start simulation");
                }
                finally
                {
                    State = NfcConnectViewModelState.None;
                    m_CancellationTokenSource?.Cancel();
                    m_CancellationTokenSource = null;
                    device?.Close();
                    IsReadOrWriteWorkInProgress = false;
                }
            }

            // After success the page is left, unless it was disabled while waiting.
            if (IsEnabled)
                GoBack();

            return true;

        }

        /// <summary>
        /// Asks for the current and new passwords, then writes the change to the next tag. The
        /// prompts come first in each pass, so a retry asks again. It always returns true.
        /// </summary>
        private async Task<bool> ChangePasswordAsync()
        {
            INfcDevice device = null;
            bool tryAgain = true;

            while (tryAgain && IsEnabled)
            {
                try
                {
                    State = NfcConnectViewModelState.None;

                    // This string-returning overload prefills the stored password; a null result
                    // means the dialog was cancelled.
                    var currentPassword = await GetPasswordAsync(SettingsService.Password, "Current Password");
                    if (currentPassword == null)
                    {
                        GoBack();
                        return true;
                    }
                    var newPassword = await GetPasswordAsync("", "New Password");
                    if (newPassword == null)
                    {
                        GoBack();
                        return true;
                    }
                    IsReadOrWriteWorkInProgress = true;
                    m_CancellationTokenSource = new CancellationTokenSource();
                    device = await m_NfcConnectionService.ConnectAsync(m_CancellationTokenSource.Token);
                    State = NfcConnectViewModelState.Processing;

                    var commandProcessor = await NfcCommandProcessorFactory.CreateAsync(device);
                    await commandProcessor.ChangePasswordAsync(device, currentPassword, newPassword);
                    // The new password is stored only after the device accepted the change, so
                    // later operations on this page use it.
                    SettingsService.Password = newPassword;
                    tryAgain = false;

                    IsSaving = true;
                    await Task.Delay(750);
                    IsSaving = false;

                    // tryAgain is already false here, so an exception from this check shows the
                    // failure alert but does not repeat the loop.
                    var isPowerCycleRequired = await commandProcessor.IsPowerCycleRequired(device);
                    if (isPowerCycleRequired)
                    {
                        await AlertAsync("Please power cycle the transmitter to apply password", "info");
                    }
                }
                catch(NotImplementedException)
                {
                    // When the command processor does not implement the change, the alert shows
                    // and the loop prompts again.
                    await AlertErrorAsync("Change Password not supported offline");
                }
                catch (NfcUnknownTagExcepetion)
                {
                    // An unknown tag, user cancel and timeout all leave the page and end scanning.
                    await AlertErrorAsync("Unknown NFC tag type");
                    GoBack();
                    return true;
                }
                catch (NfcUserCancelException)
                {
                    GoBack();
                    return true;
                }
                catch (NfcTimeoutException)
                {
                    GoBack();
                    return true;
                }
                catch (NfcTagLostExcepetion)
                {
                    // Tag loss alerts, and the loop prompts and waits for the tag again.
                    await AlertErrorAsync("Tag Lost. Remember to keep close to Device during processing!");
                }
                catch (Exception)
                {
                    // Other failures alert and retry; the finally block repeats the cleanup.
                    m_CancellationTokenSource = null;
                    device?.Close();
                    IsReadOrWriteWorkInProgress = false;
                    await AlertErrorAsync("Failed to change password");
                }
                finally
                {
                    State = NfcConnectViewModelState.None;
                    m_CancellationTokenSource?.Cancel();
                    m_CancellationTokenSource = null;
                    device?.Close();
                    IsReadOrWriteWorkInProgress = false;
                }
            }

            // Any manual scan session is closed before leaving the page.
            if (m_NfcConnectionService.IsNfcManualScanRequired)
                m_NfcConnectionService.EndManualScan();

            if (IsEnabled)
                GoBack();

            return true;
        }


        /// <summary>
        /// Cancels the pending connect and clears the scanning visuals.
        /// </summary>
        private async Task StopScanAsync()
        {
            Title = DefaultTitle;
            m_CancellationTokenSource?.Cancel();
            m_CancellationTokenSource = null;
            IsAnimating = false;

            // IsWorkInProgress is changed on the UI thread; that change re-queries the Scan
            // command through OnIsWorkInProgressChanged.
            await RunOnUIThreadAsync(() => IsWorkInProgress = false).ConfigureAwait(false);
        }

        private async void Scan()
        {
            // The one-millisecond delay lets the command's execute call return before StartScan
            // runs.
            await Task.Delay(1);
            StartScan();
        }

        /// <summary>
        /// Scanning can start only when no work or connect run is in progress and NFC is enabled.
        /// </summary>
        private bool CanScan() => !IsWorkInProgress && !IsConnecting && IsConnectionEnabled;

        /// <summary>
        /// In manual-scan mode the message both ends the scan session through EndManualScan and
        /// appears as a toast; otherwise only the toast is shown.
        /// </summary>
        private async Task AlertErrorAsync(string message)
        {
            if (m_NfcConnectionService.IsNfcManualScanRequired)
            {
                
                Console.WriteLine($"NfcConnectViewModel AlertErrorAsync: {message}");
                m_NfcConnectionService.EndManualScan(message);
                await DialogService.AlertToastAsync(message,"Error");
            }
            else
            {
                await DialogService.AlertToastAsync(message, "Error");
            }

        }

        private async Task AlertAsync(string message, string title = "")
        {
            // While a manual scan session is active the message goes only to EndManualScan and no
            // dialog is shown; otherwise a dialog is awaited, with the title only when one is
            // given.
            if (m_NfcConnectionService.IsNfcManualScanRequired && m_NfcConnectionService.IsNfcManualScanActive)
            {
                Console.WriteLine($"NfcConnectViewModel Alert: {message}");
                m_NfcConnectionService.EndManualScan(message);
            }
            else  if (title == "")
                await DialogService.AlertAsync(message);
            else
                await DialogService.AlertAsync(message, title);
        }

    }
}
