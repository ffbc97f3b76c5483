/*
 * Connects Android NFC tag dispatch to the app's connection-service interface through a single
 * lazily created instance. The host activity must call Initialize, then OnResume and OnPause to
 * turn foreground dispatch on and off, and pass each new intent to OnNewIntent. OnNewIntent wraps
 * a discovered tag in a Mifare or ISO 15693 tag object and builds a device from it. SetDevice then
 * stores the device, raises TagReceived and completes any pending OpenAsync wait. OpenAsync
 * returns the stored device if it is connected and otherwise waits for the next tag; the
 * monitoring and simulation calls run their commands on the device it returns.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.App.Job;
using Android.Content;
using Android.Content.PM;
using Android.Nfc;
using Android.Nfc.Tech;
using MineTra.Data;
using MineTra.Nfc;
using MineTra.Nfc.Tag;
using MineTra.Services;
using MineTra.Transmitters;
using MineTra.Utilities;
using Java.Lang;
using Prism.Mvvm;
using Xamarin.Essentials;

namespace MineTra.Droid.Nfc
{
    public class NfcService : BindableBase, INfcConnectionService
    {
        /// <summary>
        /// Polling period in milliseconds for the enabled-state timer, used as both its first delay
        /// and its repeat interval.
        /// </summary>
        const int EnabledCheckInterval = 700;

        const string IsoDepTech = "android.nfc.tech.IsoDep";
        const string NfcATech = "android.nfc.tech.NfcA";
        const string NfcBTech = "android.nfc.tech.NfcB";
        const string NfcFTech = "android.nfc.tech.NfcF";
        const string NfcVTech = "android.nfc.tech.NfcV";
        const string NdefTech = "android.nfc.tech.Ndef";
        const string NdefFormatableTech = "android.nfc.tech.NdefFormatable";
        const string MifareClassicTech = "android.nfc.tech.MifareClassic";
        const string MifareUltralightTech = "android.nfc.tech.MifareUltralight";

        /// <summary>
        /// Pending waiter created by OpenAsync and completed by SetDevice when a tag arrives, or
        /// cancelled by a newer OpenAsync or by its token; null when nobody waits.
        /// </summary>
        TaskCompletionSource<INfcDevice> m_NfcDeviceBaseTaskCompletionSource;
        /// <summary>
        /// Last device built from a discovered tag; OpenAsync reuses it while it reports connected.
        /// </summary>
        INfcDevice m_Device;
        /// <summary>
        /// Token of the most recent OpenAsync call, compared in its cancellation callback.
        /// </summary>
        CancellationToken m_CancellationToken;
        NfcAdapter m_NfcAdapter;
        object m_SyncObject = new object();
        /// <summary>
        /// Created by Initialize only when the device has an NFC adapter.
        /// </summary>
        Timer m_EnabledCheckTimer;
        bool m_IsNfcEnabled;


        /// <summary>
        /// Raised by SetDevice each time a tag has been turned into a device, before any connection
        /// attempt.
        /// </summary>
        public event EventHandler TagReceived;
        /// <summary>
        /// Lazy with its default mode builds the instance once even under concurrent first access;
        /// the private constructor prevents other instances.
        /// </summary>
        private static readonly Lazy<NfcService> m_LazyInstance = new Lazy<NfcService>(() => new NfcService());
        public static NfcService Instance => m_LazyInstance.Value;

        NfcService()
        {
        }

        /// <summary>
        /// Must run before the other members, which treat a null adapter as no NFC; with an
        /// adapter, it starts polling the enabled state every 700 ms.
        /// </summary>
        public void Initialize(Activity activity)
        {
            m_NfcAdapter = NfcAdapter.GetDefaultAdapter(Application.Context);

            if (m_NfcAdapter != null)
                m_EnabledCheckTimer = new Timer(OnEnabledCheckTimer, null, EnabledCheckInterval, EnabledCheckInterval);
        }

        void OnEnabledCheckTimer(object state)
        {
            // Runs on a thread-pool thread; Prism's SetProperty raises PropertyChanged only when
            // the value changes, so listeners see transitions rather than every poll.
            IsNfcEnabled = m_NfcAdapter?.IsEnabled ?? false;
        }

        public bool IsNfcSupported
        {
            get
            {
                // Needs both the system feature and an adapter, so it reads false before
                // Initialize has run.
                return Application.Context.PackageManager.HasSystemFeature(PackageManager.FeatureNfc) && m_NfcAdapter != null;
            }
        }

        public bool IsNfcEnabled
        {
            get => m_IsNfcEnabled;
            private set => SetProperty(ref m_IsNfcEnabled, value);
        }

        /// <summary>
        /// SingleTop makes tag intents arrive through OnNewIntent of the running activity instead
        /// of starting a new instance; the pending intent is mutable so the system can add the tag
        /// extras. The tech list given is MifareUltralight, MifareClassic, NfcV and Ndef.
        /// </summary>
        public void OnResume(Activity activity)
        {
            if (m_NfcAdapter != null)
            {
                Intent intent = new Intent(activity, activity.GetType()).AddFlags(ActivityFlags.SingleTop);

                m_NfcAdapter.EnableForegroundDispatch(activity,
                    PendingIntent.GetActivity(activity, 0, intent, PendingIntentFlags.Mutable),
                    new[] { new IntentFilter(NfcAdapter.ActionTagDiscovered) },
                    new[] { new[] { MifareUltralightTech, MifareClassicTech, NfcVTech, NdefTech } });
            }
        }

        /// <summary>
        /// Called from the activity's pause so dispatch is released before it leaves the
        /// foreground; a null adapter makes this a no-op.
        /// </summary>
        public void OnPause(Activity activity)
        {
            m_NfcAdapter?.DisableForegroundDispatch(activity);
        }

        /// <summary>
        /// Uses the untyped GetParcelableExtra below major version 13 and the typed overload from
        /// 13 on.
        /// </summary>
        Tag GetTagFromIntent(Intent intent)
        {
            if (DeviceInfo.Version.Major < 13)
                return (Tag)intent.GetParcelableExtra(NfcAdapter.ExtraTag);

            return (Tag)intent.GetParcelableExtra(NfcAdapter.ExtraTag, Class.FromType(typeof(Tag)));
        }

        /// <summary>
        /// Ignores intents that are not tag-discovered or carry no tag. A SecurityException raised
        /// while reading the intent or tag drops the intent. As an async void method, its caller
        /// does not wait for device creation to finish.
        /// </summary>
        public async void OnNewIntent(Intent intent)
        {
            try
            {                
                if (intent != null && NfcAdapter.ActionTagDiscovered.Equals(intent.Action))
                {
                    Tag tagFound = GetTagFromIntent(intent);

                    if (tagFound != null)
                    {
                        byte[] id = tagFound.GetId();

                        INfcTag nfcTag = null;

                        NfcA nfcA = NfcA.Get(tagFound);
                        if (nfcA != null)
                        {
                            nfcTag = new NfcMifareTag(nfcA, id);
                        }

                        // Checked after NfcA, so a tag exposing both techs ends up as an ISO 15693
                        // tag.
                        NfcV nfcV = NfcV.Get(tagFound);
                        if (nfcV != null)
                        {
                            nfcTag = new NfcIso15693Tag(nfcV, id);
                        }

                        if (nfcTag != null)
                        {
                            try
                            {
                                // Exceptions from the factory other than an unknown tag are caught
                                // without action, which leaves the previous device and any pending
                                // OpenAsync wait as they were.
                                var device = await NfcDeviceFactory.CreateAsync(nfcTag);
                                SetDevice(device);
                            }
                            catch (NfcUnknownTagExcepetion ex)
                            {
                                // The dialog text carries the exception message.
                                AlertDialog("Unknown Tag", $"Unknown tag {ex.Message}");
                            }
                            catch (System.Exception)
                            {
                            }
                        }
                    }
                }
            }
            catch (SecurityException)
            { }
        }

        /// <summary>
        /// Shows a plain dialog on Xamarin.Essentials' current activity; any exception while
        /// building or showing it is caught and the message is not shown.
        /// </summary>
        void AlertDialog(string title, string message)
        {
            try
            {
                Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(Xamarin.Essentials.Platform.CurrentActivity);
                builder.SetTitle(title);
                builder.SetMessage(message);
                Android.App.Dialog dialog = builder.Create();
                dialog.Show();
            }
            catch (System.Exception)
            {

            }
        }


        /// <summary>
        /// Probes the stored device by connecting and reading IsConnected, then closes it in every
        /// case, so a true result does not leave it open. Any exception counts as false.
        /// </summary>
        public async Task<bool> HasActiveDeviceAsync()
        {
            var device = m_Device;
            if (device == null)
                return false;

            try
            {
                await device.ConnectAsync();
                return device.IsConnected;
            }
            catch
            {
                return false;
            }
            finally
            {
                device.Close();
            }
        }

        /// <summary>
        /// Throws when NFC is off. Otherwise it returns the stored device if connected, or else
        /// waits for SetDevice to deliver the next tag's device. Example: two screens call
        /// OpenAsync in turn; the first task ends cancelled and the second gets the device.
        /// </summary>
        public async Task<INfcDevice> OpenAsync(CancellationToken cancellationToken)
        {
            if (!IsNfcEnabled)
                throw new System.InvalidOperationException("Nfc must be enabled");

            var device = m_Device;
            if (device != null && device.IsConnected)
                return device;

            m_CancellationToken = cancellationToken;

            // Only one caller can wait at a time; the previous waiter's task becomes cancelled.
            m_NfcDeviceBaseTaskCompletionSource?.TrySetCanceled();
            var completionSource = m_NfcDeviceBaseTaskCompletionSource = new TaskCompletionSource<INfcDevice>();

            // CancellationToken.None cannot be cancelled, so such a wait ends only when a tag
            // arrives or another OpenAsync replaces it.
            if (cancellationToken != CancellationToken.None)
            {
                cancellationToken.Register(() =>
                {
                    // A token from a replaced call can still fire this callback; the comparison
                    // keeps it from cancelling the newer wait.
                    if (m_CancellationToken == cancellationToken)
                    {
                        m_NfcDeviceBaseTaskCompletionSource?.TrySetCanceled();
                        m_NfcDeviceBaseTaskCompletionSource = null;
                    }
                }, useSynchronizationContext: false);
            }

            // Awaiting the local copy keeps this call bound to its own source after the field is
            // replaced or cleared.
            return await completionSource.Task;
        }

        /// <summary>
        /// Android reads a tag whenever it is held to the phone; no scan is started by the user.
        /// </summary>
        public bool IsNfcManualScanRequired => false;

        /// <summary>
        /// Never true: Android has no manual scan.
        /// </summary>
        public bool IsNfcManualScanActive => false;

        /// <summary>
        /// Reflects only the stored device; false before any tag has been read.
        /// </summary>
        public bool IsConnected => m_Device?.IsConnected ?? false;

        public ConnectionType ConnectionType => ConnectionType.Nfc;

        /// <summary>
        /// Android has no manual scan to end.
        /// </summary>
        public void EndManualScan(string message = null)
        {
        }

        /// <summary>
        /// Same as OpenAsync, so it waits for a tag rather than actively connecting.
        /// </summary>
        public Task<INfcDevice> ConnectAsync(CancellationToken cancellationToken) => OpenAsync(cancellationToken);

        /// <summary>
        /// Closes only the stored device, which stays stored and is not cleared.
        /// </summary>
        public void CloseAll() => m_Device?.Close();

        /// <summary>
        /// Reads one sample from the device held to the phone, waiting for it when none is.
        /// </summary>
        public async Task<MonitoringData> GetMonitoringDataAsync(string password, CancellationToken cancellationToken)
        {
            var device = await OpenAsync(cancellationToken);
            // A command processor is created on each call for the device just opened.
            var commandProcessor = await NfcCommandProcessorFactory.CreateAsync(device);
            return await commandProcessor.GetMonitoringDataAsync(device, password);
        }

        /// <summary>
        /// Starts loop-current simulation at the given mA on the device held to the phone, or stops it when null.
        /// </summary>
        public async Task LoopSimulationAsync(double? milliAmpere, string password, CancellationToken cancellationToken)
        {
            var device = await OpenAsync(cancellationToken);
            var commandProcessor = await NfcCommandProcessorFactory.CreateAsync(device);
            // Null means stop; any value, including 0, starts simulation at that current.
            if (milliAmpere != null)
                await commandProcessor.StartSimulationAsync(device, (double)milliAmpere);
            else
                await commandProcessor.StopSimulationAsync(device);
        }

        /// <summary>
        /// Stores the device and notifies listeners even when nobody waits. The connect attempt
        /// runs only when an OpenAsync call is waiting, and a failed connect leaves that wait
        /// pending until the next tag or a cancellation.
        /// </summary>
        async void SetDevice(INfcDevice device)
        {
            if (device == null)
                return;

            m_Device = device;
            TagReceived?.Invoke(this, EventArgs.Empty);

            if (m_NfcDeviceBaseTaskCompletionSource != null)
            {
                try
                {
                    await m_Device.ConnectAsync();
                    // Reads the field again after the await, so it completes whichever wait is
                    // current at that moment, or none if cancellation has cleared it.
                    m_NfcDeviceBaseTaskCompletionSource?.TrySetResult(m_Device);
                    m_NfcDeviceBaseTaskCompletionSource = null;
                }
                catch
                {
                }
            }
        }
    }
}
