/*
 * Samples a transmitter on a one-shot timer that re-arms itself after each tick. In simulation the
 * sample is a synthetic sine-wave reading; otherwise it is read through the connection service.
 * Each sample goes to a plot series, running statistics, the current-value display and an
 * in-memory log that can be emailed as a semicolon-separated CSV file. Navigating to the page
 * hooks rotation handling, chooses the device and starts the timer; navigating away stops the
 * timer and disconnects a Bluetooth connection on the main thread. A single-slot semaphore keeps
 * device reads and loop-simulation requests from running at once, and each one gets a 20-second
 * cancellation timeout.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Android.Content.PM;
using MineTra.Fonts;
using MineTra.Transmitters;
using MineTra.Devices.Utilities;
using MineTra.Services;
using MineTra.Utilities;
using MineTra.ViewModels.Devices;
using MineTra.Views;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services.Dialogs;
using QuickPlot;
using SkiaSharp;
using Xamarin.Essentials;
using Xamarin.Forms.Internals;

namespace MineTra.ViewModels
{
    public class MonitoringViewModel: BaseNavigationViewModel
    {
        /// <summary>
        /// The primary statistics get every new current value, converted to the device unit; the
        /// loop statistics get a sample only when that value carries a loop current.
        /// </summary>
        private StatsCollector m_PrimaryValueStats = new StatsCollector();
        private StatsCollector m_LoopValueStats = new StatsCollector();

        private IConnectionService m_ConnectionService;
        private IDeviceViewModel m_DeviceViewModel;
        private MineTra.Services.IDialogService m_DialogService;
        private DeviceFactory m_DeviceFactory;
        private Prism.Services.Dialogs.IDialogService m_PrismDialogService;
        private readonly ISettingsService m_SettingsService;

        /// <summary>
        /// Created with an infinite period, so it fires once and is re-armed at the end of each
        /// tick; null means monitoring is stopped, and the tick's null-conditional Change then
        /// schedules nothing more.
        /// </summary>
        private Timer m_MonitoringTimer;
        /// <summary>
        /// Non-null while a read is running. ReadValueAsync returns at once when it is set,
        /// StopMonitoring cancels it, and it also bounds a read to ReadTimeout.
        /// </summary>
        private CancellationTokenSource m_CancellationTokenSource;
        /// <summary>
        /// Initial and maximum count of 1, so only one device operation (monitoring read or loop
        /// simulation) holds it at a time.
        /// </summary>
        private SemaphoreSlim m_SemaphoreSlim;
        private readonly TimeSpan ReadTimeout = TimeSpan.FromSeconds(20);
        /// <summary>
        /// AddPointToSeries trims only when the count is above this value, so the series settles at
        /// 1001 points: at 1001 one point is removed and one is added.
        /// </summary>
        private const int PlotMaxCount = 1000;

        /// <summary>
        /// A direct cast: it throws InvalidCastException if the device view model is not a
        /// TransmitterViewModel, and every unit conversion below goes through it.
        /// </summary>
        private TransmitterViewModel TransmitterViewModel => (TransmitterViewModel)m_DeviceViewModel;
        private List<double> plotValuesX = new List<double>();
        private List<double> plotValuesY = new List<double>();

        private IList<LogDataRecord> m_LogData;
        private LogValueViewModel m_CurrentLogValue;

        /// <summary>
        /// Advanced on each simulated tick and taken modulo 20, so the simulated signal repeats
        /// every 20 ticks.
        /// </summary>
        private int simulationState = 0;

        /// <summary>
        /// Timer delay in milliseconds read from settings on every re-arm, so a new setting applies
        /// from the next tick. Simulation enforces a floor: a 100 ms setting gives 500, a 1000 ms
        /// setting stays 1000.
        /// </summary>
        int MonitoringInterval
        {
            get
            {
                if (Simulation)
                {
                    return Math.Max(500, m_SettingsService.SamplingInterval.Interval);
                }
                return m_SettingsService.SamplingInterval.Interval;
            }
        }
        public bool HasLogData => m_LogData.Count() != 0;

        /// <summary>
        /// X is a running sample index: the last X plus one, starting at 1 on an empty list. After
        /// trimming, the indices keep climbing (e.g. 2..1002), so the plot scrolls instead of
        /// restarting.
        /// </summary>
        private void AddPointToSeries(double primaryValue)
        {
            if(plotValuesX.Count > PlotMaxCount)
            {
                plotValuesX.RemoveAt(0);
                plotValuesY.RemoveAt(0);
            }
            plotValuesX.Add((plotValuesX.LastOrDefault() + 1));
            plotValuesY.Add(primaryValue);
            RaisePropertyChanged("HasPrimaryValues");
        }

        /// <summary>
        /// Callers pass the temperature already converted to the transmitter unit. The loop current
        /// unit is always recorded as mA, and a null current is kept as null.
        /// </summary>
        private void AddPointToMemoryLog(double temperature, TemperatureUnit temperatureUnit, double? current, string deviceStatus)
        {
            // The timer thread adds while the UI thread may be taking the export's snapshot.
            lock (m_LogData)
            {
                m_LogData.Add(new LogDataRecord
                {
                    LogTime = DateTime.Now,
                    LogTemperature = temperature,
                    LogTemperatureUnit = temperatureUnit,
                    LogCurrent = current,
                    LogCurrentUnit = new Unit("mA"),
                    DeviceStatus = deviceStatus
                });
            }
            RaisePropertyChanged("HasLogData");
        }

        /// <summary>
        /// A new Figure is built on every sample; assigning it to Figure raises the change that
        /// redraws the bound view.
        /// </summary>
        private void UpdateFigure()
        {
            var figure = new Figure();

            var x = plotValuesX;
            var y = plotValuesY;
            // An empty series gets a single placeholder point (1, 0) so the scatter plot and the
            // Max/Min below have data.
            if (x.Count == 0)
            {
                x = new List<double>();
                y = new List<double>();
                x.Add(1);
                y.Add(0);
            }

            var plot = figure.Subplot(1, 1, 1);
            plot.Scatter(x.ToArray(), y.ToArray());
            plot.XLabel($"Samples ({m_SettingsService.SamplingInterval.Description})", 32);
            plot.xTicks.TextSize = 24;
            plot.yTicks.TextSize = 24;

            // The y axis shows at least 10% of the transmitter range, centred on the data.
            // Example: range 0..200 gives a minimum span of 20; data from 21 to 23 has its
            // midpoint at 22, so the axis is set to 12..32.
            double minPlotSpan = (TransmitterViewModel.Transmitter.RangeUpper - TransmitterViewModel.Transmitter.RangeLower) * 0.1;
            if (plot.axes.y.span < minPlotSpan)
            {
                var mid = (y.Max() + y.Min()) / 2;
                plot.axes.Set(yMin: mid - minPlotSpan / 2, yMax: mid + minPlotSpan / 2);
            }

            Figure = figure;
        }

        public bool Simulation { get; set; }

        public bool IsConnected => m_ConnectionService?.IsConnected ?? false;

        public DelegateCommand LogToCsvCommand { get; private set; }
        public DelegateCommand SimulationCommand { get; private set; }
        public DelegateCommand SettingsCommand { get; private set; }
        public DelegateCommand FullScreenEnterCommand { get; private set; }
        public DelegateCommand FullScreenExitCommand { get; private set; }
        public DelegateCommand HelpCommand { get; private set; }

        public StatsCollector PrimaryValueStatistics => m_PrimaryValueStats;
        public StatsCollector LoopValueStatistics => m_LoopValueStats;

        /// <summary>
        /// Shows the loop current with three decimals, or "--.--" before the first sample.
        /// </summary>
        public string CurrentLoopValue
        {
            get
            {
                if (CurrentLogValue != null)
                {
                    return $"{CurrentLogValue.LogCurrent:0.000}";
                }
                return "--.--";
            }
        }
        /// <summary>
        /// The stored raw value is converted to the transmitter unit, and the unit name is
        /// appended. The decimal count comes from the plotted values, so the series must already
        /// hold the newest point when this is read.
        /// </summary>
        public string CurrentPrimaryValue
        {
            get
            {
                if (CurrentLogValue != null)
                {
                    return FormatData(CurrentLogValue.LogValue) + UnitDisplayName;
                }
                return "--.--";
            }
        }
        public LogValueViewModel CurrentLogValue
        {
            get { return m_CurrentLogValue; }
            // Statistics are updated only when SetProperty reports a real change. The display
            // strings and statistics are computed properties, so their change notifications are
            // raised by hand here.
            set
            {
                if (SetProperty(ref m_CurrentLogValue, value))
                {
                    // Converts to Device.Unit, whereas the series, the log and the display strings
                    // use Transmitter.Unit.
                    var converted = TransmitterViewModel.SensorType.ConvertToUnit(m_CurrentLogValue.LogValue, TransmitterViewModel.Device.Unit);
                    m_PrimaryValueStats.AddSample(converted);
                    if(m_CurrentLogValue.HasLogCurrent)
                    {
                        m_LoopValueStats.AddSample(m_CurrentLogValue.LogCurrent.GetValueOrDefault());
                    }
                    RaisePropertyChanged("CurrentPrimaryValue");
                    RaisePropertyChanged("CurrentLoopValue");
                    RaisePropertyChanged("PrimaryValueStatistics");
                    RaisePropertyChanged("LoopValueStatistics");
                }
            }
        }

        public string ConnectionIcon => m_ConnectionService?.ConnectionType == ConnectionType.Bluetooth ? IconFonts.BluetoothIcon : IconFonts.NfcIcon;

        /// <summary>
        /// Decimal places are chosen from the magnitude of the plotted values: under 200 gives 2,
        /// under 2000 gives 1, anything larger gives 0, and a negative minimum removes one more.
        /// Example: values -5..150 give maxAbs 150, so 2, minus 1 for negative, so 1. A minimum of
        /// -0.4 rounds to 0 and does not count as negative.
        /// </summary>
        private int DataPrecision
        {
            get
            {
                if (plotValuesY.Count == 0) return 2;
                var min = plotValuesY.Min();
                var max = plotValuesY.Max();
                var maxAbs = Math.Ceiling(Math.Max(Math.Abs(min), Math.Abs(max)));
                var negative = Math.Round(min) < 0;
                var precision = 0;
                if (maxAbs < 200)
                {
                    precision = 2;
                }
                else if (maxAbs < 2000)
                {
                    precision = 1;
                }
                if (negative) precision = Math.Max(0, precision - 1);
                return precision;
            }
        }

        private string FormatData(double data)
        {
            return TransmitterViewModel.SensorType.ConvertToUnit(data, TransmitterViewModel.Transmitter.Unit).ToString($"F{DataPrecision}");
        }

        Figure figure;
        public Figure Figure
        {
            get { return figure; }
            set { SetProperty(ref figure, value); }
        }

        private string m_DeviceStatus;
        public string DeviceStatus
        {
            get => m_DeviceStatus;
            set
            {
                if(SetProperty(ref m_DeviceStatus, value))
                {
                    RaisePropertyChanged("HasDeviceStatus");
                }
            }
        }

        /// <summary>
        /// True for any non-empty status other than exactly "OK", such as "SENSOR OPEN" or "Last
        /// read failed".
        /// </summary>
        public bool HasDeviceStatus =>
            DeviceStatus != "OK" && !string.IsNullOrEmpty(DeviceStatus);

        private bool m_IsFullscreen;

        private string UnitDisplayName => TransmitterViewModel.SensorType.UnitDisplayName(TransmitterViewModel.Transmitter.Unit);

        /// <summary>
        /// Only services are stored here. The connection service and device view model stay null
        /// until OnNavigatedTo sets them, so nothing that reads them may run before navigation.
        /// </summary>
        public MonitoringViewModel(
            INavigationService navigationService,
            IEventAggregator eventAggregator,
            ISettingsService settingsService,
            MineTra.Services.IDialogService dialogService,
            DeviceFactory deviceFactory,
            Prism.Services.Dialogs.IDialogService prismDialogService)
            : base(navigationService, eventAggregator)
        {
            Title = "Monitoring";
            m_SettingsService = settingsService;
            m_DialogService = dialogService;
            m_DeviceFactory = deviceFactory;
            m_PrismDialogService = prismDialogService;

            m_LogData = new List<LogDataRecord>();

            LogToCsvCommand = new DelegateCommand(LogToCsv);
            SimulationCommand = new DelegateCommand(ConfigSimulation);
            SettingsCommand = new DelegateCommand(ShowSettings);
            FullScreenEnterCommand = new DelegateCommand(FullScreenEnter);
            FullScreenExitCommand = new DelegateCommand(FullScreenExit);
            HelpCommand = new DelegateCommand(ShowHelp);

            m_SemaphoreSlim = new SemaphoreSlim(1, 1);
        }

        private void ShowHelp()
        {
            m_PrismDialogService.ShowDialog("MonitoringHelpView");
        }

        /// <summary>
        /// The IsFullscreen setter locks portrait orientation. Clearing both layout flags lets
        /// views bound to IsLandscape or IsPortrait hide while fullscreen.
        /// </summary>
        private void FullScreenEnter()
        {
            IsFullscreen = true;

            IsLandscape = false;
            IsPortrait = false;
            RaisePropertyChanged("IsFullscreen");
            RaisePropertyChanged("IsLandscape");
            RaisePropertyChanged("IsPortrait");
        }

        private void FullScreenExit()
        {
            // UpdateRotation clears IsFullscreen, which releases the orientation lock, and
            // recomputes the layout flags from the current display rotation.
            UpdateRotation(DeviceDisplay.MainDisplayInfo.Rotation);
        }

        private void ShowSettings()
        {
            var parameters = new DialogParameters();
            // Each supported interval is wrapped and added under the same "Item" key. The current
            // one is passed as "SelectedItem", which is null when no wrapper matches the stored
            // interval.
            var list = m_SettingsService.SupportedSamplingIntervals.ToList().Select(x => new SamplingIntervalViewModel(x)).ToList();

            SamplingIntervalViewModel selected = list.Where(x => x.SamplingInterval == m_SettingsService.SamplingInterval).FirstOrDefault();
            list.ForEach(x => parameters.Add("Item", x));
            parameters.Add("SelectedItem", selected);
            m_PrismDialogService.ShowDialog("MonitoringSettingsView", parameters, r =>
            {
                // When the dialog returns parameters, its selected interval is written to
                // settings, and the next timer re-arm picks it up through MonitoringInterval.
                if (r.Parameters != null)
                {
                    var item = r.Parameters.GetValue<SamplingIntervalViewModel>("SelectedItem");
                    m_SettingsService.SamplingInterval = item.SamplingInterval;
                }
            });
        }

        private void ConfigSimulation()
        {
            var parameters = new DialogParameters();
            // The dialog's result callback sends a loop-simulation request with the current chosen
            // in the dialog; the value is nullable and passed on as it is.
            m_PrismDialogService.ShowDialog("MonitoringSimulationView", parameters, async r =>
            {
                if(r.Parameters != null)
                {
                    var current = r.Parameters.GetValue<double?>("SimulationCurrent");

                    // Gets its own 20-second token. A timeout while waiting for a running
                    // monitoring read ends in the catch below, just like a failed request.
                    var cancellationTokenSource = new CancellationTokenSource(ReadTimeout);
                    try
                    {
                        await m_SemaphoreSlim.WaitAsync(cancellationTokenSource.Token);
                        // Release sits in the inner finally so it runs only after WaitAsync has
                        // actually granted the semaphore.
                        try
                        {
                            await m_ConnectionService.LoopSimulationAsync(current, m_SettingsService.Password, cancellationTokenSource.Token);
                        }
                        finally
                        {
                            m_SemaphoreSlim.Release();
                        }
                    }
                    catch (Exception ex)
                    {
                        await m_DialogService.AlertAsync($"Loop simulation failed: {ex.Message}");
                    }
                }
            });
        }

        private async void LogToCsv()
        {
            // Columns are date, time, temperature, unit, loop current, unit and status, separated
            // by semicolons.
            string source = "Date;Time;Temperature;Unit;CurrentLoop;Unit;Status\n";
            var eol = "\n";
            // A snapshot of the log is taken, under the lock the ticks add under, so that records
            // added by a tick during the export don't change the list being iterated.
            LogDataRecord[] logData;
            lock (m_LogData)
            {
                logData = m_LogData.ToArray();
            }
            // Numbers use the invariant culture with two decimals, so the decimal point is always
            // '.' whatever the device culture. A missing loop current leaves its field empty.
            foreach (LogDataRecord logEntry in logData)
            {
                source +=
                    logEntry.LogTime.ToString("yyyy-MM-dd") + ";" +
                    logEntry.LogTime.ToString("HH:mm:ss") + ";" +
                    logEntry.LogTemperature.ToString("F2", CultureInfo.InvariantCulture) + ";" +
                    logEntry.LogTemperatureUnit.ToString() + ";" +
                    (logEntry.LogCurrent?.ToString("F2", CultureInfo.InvariantCulture) ?? "") + ";" +
                    logEntry.LogCurrentUnit.DisplayName + ";" +
                    logEntry.DeviceStatus +
                    eol;
            }

            try
            {
                // The file goes to the app cache directory under a name stamped to the second,
                // then is attached to an email opened in the platform composer.
                string fileName = "MonitorLog_" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + ".csv";

                string cacheDirectory = FileSystem.CacheDirectory;
                string filePath = Path.Combine(cacheDirectory, fileName);
                File.WriteAllText(filePath, source);

                EmailMessage message = new EmailMessage()
                {
                    Subject = $"Logfile {fileName}",
                    Body = $"Logfile {fileName}",
                };
                message.Attachments.Add(new EmailAttachment(filePath));
                await Email.ComposeAsync(message);
            }
            catch (IOException ex)
            {
                await m_DialogService.AlertAsync($"Temporary file storage error: {ex.Message}");
            }
            catch (FeatureNotSupportedException)
            {
                await m_DialogService.AlertAsync($"Mail has not been setup!");
            }
            catch (Exception ex)
            {
                await m_DialogService.AlertAsync($"Unknown error: {ex.Message}");
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. Because re-arming happens only after the tick's work, the
        /// next tick starts one interval after this one ends, and ticks do not overlap.
        /// </summary>
        async void OnMonitoringTimerTick(object state)
        {

            if (Simulation)
            {
                float tempMax = 100f + 273.15f;
                float tempMin = 0f + 273.15f;
                // One sine period per 20 ticks. Example: state 5 gives 5/20 = 0.25, and sin(pi/2)
                // = 1 is mapped to the top of both ranges: temperature 373.15 and current 20.
                // State 15 gives -1, the bottom: 273.15 and 4.
                var phase = Math.Sin(Math.PI * 2 * ((simulationState++ % 20) / 20.0));
                var temperature = MathUtils.Map(phase, -1, 1, tempMin, tempMax);
                var current = MathUtils.Map(phase, -1, 1, 4, 20);
                // Currents below 6 or above 18 (near the peaks and troughs) report "SENSOR OPEN";
                // the rest of the cycle reports "OK".
                DeviceStatus = current < 6 || current > 18 ? "SENSOR OPEN" : "OK";
                var converted = TransmitterViewModel.SensorType.ConvertToUnit(temperature, TransmitterViewModel.Transmitter.Unit);
                // The point is added before the current value is set, so DataPrecision already
                // includes it when CurrentPrimaryValue is formatted. The display value keeps the
                // raw temperature, while the log gets the converted one.
                AddPointToSeries(converted);
                UpdateFigure();
                CurrentLogValue = new LogValueViewModel(DateTime.Now, temperature, current);
                AddPointToMemoryLog(converted, TransmitterViewModel.Transmitter.Unit, current, DeviceStatus);
                
            }
            else
            {
                await ReadValueAsync();
            }
            // Re-arms the timer once; after StopMonitoring the field is null and nothing is
            // scheduled.
            m_MonitoringTimer?.Change(MonitoringInterval, Timeout.Infinite);
        }

        /// <summary>
        /// Runs on every arrival at the page, including returning to it. The device and connection
        /// are chosen only on a new navigation, so returning keeps the earlier ones.
        /// </summary>
        protected override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            DeviceDisplay.MainDisplayInfoChanged += DeviceDisplay_MainDisplayInfoChanged;
            UpdateRotation(DeviceDisplay.MainDisplayInfo.Rotation);

            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                // When the parameter is absent, TryGetValue leaves simulation false, so the
                // real-device branch runs.
                parameters.TryGetValue<bool>("Simulation", out bool simulation);
                Simulation = simulation;
                if (Simulation)
                {

                    DeviceMetadata simulatedDevice = new DeviceMetadata
                    {
                        DeviceType = "MineTra.Transmitters.Transmitter530",
                        Name = "70C5300000",
                        Id = "1",
                        Image = "IPAQ330.png",
                        ManufactureIds = new string[] { "" },
                        ProductId = string.Empty
                    };
                    // The factory builds the device view model from this metadata, and its unit is
                    // then set to Celsius, the unit the simulated values are converted from.
                    m_DeviceViewModel = m_DeviceFactory.Create(simulatedDevice);
                    m_DeviceViewModel.Device.Unit = TemperatureUnit.Celcius;
                }
                else
                {
                    // A real session needs a "MonitorArguments" parameter that supplies both the
                    // connection service and the device view model.
                    var arguments = parameters.GetValue<MonitoringViewModelArguments>("MonitorArguments");
                    m_ConnectionService = arguments.ConnectionService;
                    m_DeviceViewModel = arguments.DeviceViewModel;
                }
            }
            RaisePropertyChanged("IsConnected");
            // Each navigation-to creates a new timer.
            StartMonitoring();
        }

        public bool IsFullscreen
        {
            get => m_IsFullscreen;
            private set
            {
                // The activity orientation changes only on a real change: true locks portrait,
                // false returns to Unspecified so the system can rotate again.
                if (!SetProperty(ref m_IsFullscreen, value))
                {
                    return;
                }

                Xamarin.Essentials.Platform.CurrentActivity.RequestedOrientation = value ? ScreenOrientation.Portrait : ScreenOrientation.Unspecified;
            }
        }

        public bool IsLandscape { get; private set; }
        public bool IsPortrait { get; private set; }

        /// <summary>
        /// A rotation event outside fullscreen, or leaving fullscreen, drops fullscreen and sets
        /// exactly one of the landscape and portrait flags.
        /// </summary>
        void UpdateRotation(DisplayRotation rotation)
        {
            IsFullscreen = false;
            IsLandscape = rotation == DisplayRotation.Rotation90 || rotation == DisplayRotation.Rotation270;
            IsPortrait = rotation == DisplayRotation.Rotation0 || rotation == DisplayRotation.Rotation180;
            RaisePropertyChanged("IsLandscape");
            RaisePropertyChanged("IsPortrait");
        }

        /// <summary>
        /// Subscribed in OnNavigatedTo and removed in OnNavigatedFrom.
        /// </summary>
        private void DeviceDisplay_MainDisplayInfoChanged(object sender, DisplayInfoChangedEventArgs e)
        {
            // Fullscreen holds portrait, so a rotation while in it is the one forcing portrait.
            if (!IsFullscreen)
            {
                UpdateRotation(e.DisplayInfo.Rotation);
            }
        }

        /// <summary>
        /// Unsubscribing keeps rotation events from updating this view model while off the page.
        /// The disconnect is queued on the main thread without waiting, and only a Bluetooth
        /// connection service is disconnected.
        /// </summary>
        protected override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
            DeviceDisplay.MainDisplayInfoChanged -= DeviceDisplay_MainDisplayInfoChanged;
            StopMonitoring();
            // App cannot wait on antyhing
            MainThread.BeginInvokeOnMainThread(() =>
            {
                (m_ConnectionService as IBluetoothConnectionService)?.Disconnect();
            });
        }

        private void StartMonitoring()
        {
            // First tick after 10 ms; the infinite period makes it one-shot until the tick re-arms
            // it.
            m_MonitoringTimer = new Timer(OnMonitoringTimerTick, null, 10, Timeout.Infinite);
        }

        private void StopMonitoring()
        {
            // Disposing the timer and nulling the field stop any further re-arm. Cancelling the
            // source aborts an in-flight read or semaphore wait, which then ends in
            // ReadValueAsync's catch.
            m_MonitoringTimer?.Dispose();
            m_MonitoringTimer = null;
            m_CancellationTokenSource?.Cancel();
            m_CancellationTokenSource = null;
        }

        /// <summary>
        /// Called without awaiting from ReadValueAsync. It stops monitoring before the alert so no
        /// further reads start, then closes the connection and refreshes IsConnected.
        /// </summary>
        async void OnDisconnect()
        {
            StopMonitoring();
            await m_DialogService.AlertAsync("Connection Lost. Please exit Monitor View!");
            m_ConnectionService.CloseAll();
            RaisePropertyChanged("IsConnected");
        }

        /// <summary>
        /// One monitoring read. It waits for the semaphore under a 20-second token, updates the
        /// status, and records a sample only when the response has a data value. A null response
        /// and any exception, including a timeout, both set the status from the connection state
        /// and, when disconnected, start the disconnect handling.
        /// </summary>
        async Task ReadValueAsync()
        {
            try {
                if (m_CancellationTokenSource != null)
                {
                    return;
                }

                m_CancellationTokenSource = new CancellationTokenSource(ReadTimeout);
                await m_SemaphoreSlim.WaitAsync(m_CancellationTokenSource.Token);
                try
                {
                    var monitoringData = await m_ConnectionService.GetMonitoringDataAsync(m_SettingsService.Password, m_CancellationTokenSource.Token);

                    if (monitoringData == null)
                    {
                        if (m_ConnectionService.IsConnected)
                        {
                            DeviceStatus = "Last read failed";
                        }
                        else
                        {
                            DeviceStatus = "Disconnected.";
                            OnDisconnect();
                        }
                        return;
                    }

                    // The status is applied even when the response carries no data value, so the
                    // status banner still updates.
                    DeviceStatus = monitoringData.Status;

                    if (monitoringData.Data == null)
                    {
                        // Read response missing data value
                        return;
                    }

                    double? current = monitoringData.Current;
                    double data = monitoringData.Data.Value;

                    // Matching is case-insensitive. An "open" status pins the value to the
                    // sensor's upper limit and a "short" status to its lower limit, so the plot
                    // shows the fault at the edge of the range.
                    if(monitoringData.Status.ToLower().Contains("open"))
                    {
                        data = TransmitterViewModel.SensorType.UpperLimit;
                    }
                    else if(monitoringData.Status.ToLower().Contains("short"))
                    {
                        data = TransmitterViewModel.SensorType.LowerLimit;
                    }

                    var converted = TransmitterViewModel.SensorType.ConvertToUnit(data, TransmitterViewModel.Transmitter.Unit);
                    AddPointToSeries(converted);
                    UpdateFigure();
                    CurrentLogValue = new LogValueViewModel(DateTime.Now, data, current);
                    AddPointToMemoryLog(converted, TransmitterViewModel.Transmitter.Unit, current, DeviceStatus);
                }
                finally
                {
                    m_SemaphoreSlim.Release();
                }
            }
            catch(Exception)
            {
                if (m_ConnectionService.IsConnected)
                {
                    DeviceStatus = "Last read failed";
                }
                else
                {
                    DeviceStatus = "Disconnected.";
                    OnDisconnect();
                }
            }
            finally
            {
                // Clearing the field lets the next tick's read begin; this runs on every path out
                // of the method.
                m_CancellationTokenSource = null;
            }
        }
    }
}
