// Stand-in for Mono.Android: the phone's system itself, the part that stubs/Phone plugs into.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content;
using Android.Util;

namespace Android.App
{
    /// <summary>
    /// [phone] The phone's own state and what it shows: storage folder, radios' switches,
    /// permissions, open dialogs, toasts, activities started outside the app and the foreground
    /// activity.
    /// </summary>
    public static class PhoneSystem
    {
        private static readonly List<AlertDialog> s_OpenDialogs = new List<AlertDialog>();
        private static bool s_NfcEnabled = true;
        private static bool s_BluetoothEnabled = true;
        private static bool s_LocationEnabled = true;

        /// <summary>
        /// The phone's storage folder; the app's files and cache folders are in it.
        /// </summary>
        public static string DataDirectory { get; set; } = Path.Combine(Path.GetTempPath(), "phone-data");

        /// <summary>
        /// The app's package name; when unset, the name of the foreground activity's assembly.
        /// </summary>
        public static string PackageName { get; set; }

        /// <summary>
        /// The hardware features the phone has (PackageManager.HasSystemFeature).
        /// </summary>
        public static ISet<string> SystemFeatures { get; } = new HashSet<string>
        {
            Content.PM.PackageManager.FeatureNfc,
            Content.PM.PackageManager.FeatureBluetooth,
        };

        /// <summary>
        /// The phone's screen (pixels and density); the phone swaps the sides when it is rotated.
        /// </summary>
        public static DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics { WidthPixels = 1080, HeightPixels = 2340, Density = 2.75f };

        /// <summary>
        /// Raised when the phone changed its screen (rotation).
        /// </summary>
        public static event Action DisplayChanged;

        /// <summary>
        /// Raised by Context.StartActivity: an intent that leaves the app (browser, mail, share, dial,
        /// settings).
        /// </summary>
        public static event Action<Intent> ExternalActivityStarted;

        /// <summary>
        /// Raised when a dialog appears on the screen.
        /// </summary>
        public static event Action<AlertDialog> DialogShown;

        /// <summary>
        /// Raised when a dialog leaves the screen.
        /// </summary>
        public static event Action<AlertDialog> DialogDismissed;

        /// <summary>
        /// Raised with the text of a toast shown.
        /// </summary>
        public static event Action<string> ToastShown;

        /// <summary>
        /// Raised when one of the phone's switches (NFC, Bluetooth, location) changed.
        /// </summary>
        public static event Action SettingsChanged;

        /// <summary>
        /// Raised when an activity has finished.
        /// </summary>
        public static event Action<Activity> ActivityFinished;

        /// <summary>
        /// The dialogs on the screen, the last one on top.
        /// </summary>
        public static IReadOnlyList<AlertDialog> OpenDialogs
        {
            get
            {
                lock (s_OpenDialogs)
                {
                    return s_OpenDialogs.ToArray();
                }
            }
        }

        /// <summary>
        /// The phone's NFC switch.
        /// </summary>
        public static bool NfcEnabled
        {
            get => s_NfcEnabled;
            set => Switch(ref s_NfcEnabled, value);
        }

        /// <summary>
        /// The phone's Bluetooth switch.
        /// </summary>
        public static bool BluetoothEnabled
        {
            get => s_BluetoothEnabled;
            set => Switch(ref s_BluetoothEnabled, value);
        }

        /// <summary>
        /// The phone's location switch.
        /// </summary>
        public static bool LocationEnabled
        {
            get => s_LocationEnabled;
            set => Switch(ref s_LocationEnabled, value);
        }

        /// <summary>
        /// Asks the person whether to grant a permission; grants when unset.
        /// </summary>
        public static Func<string, bool> PermissionPrompt { get; set; } = _ => true;

        /// <summary>
        /// The permissions granted to the app.
        /// </summary>
        public static ISet<string> GrantedPermissions { get; } = new HashSet<string>();

        /// <summary>
        /// The activity in the foreground.
        /// </summary>
        public static Activity CurrentActivity { get; set; }

        /// <summary>
        /// Sets the screen's size in pixels (the phone rotated) and tells the app.
        /// </summary>
        public static void SetDisplaySize(int widthPixels, int heightPixels)
        {
            DisplayMetrics.WidthPixels = widthPixels;
            DisplayMetrics.HeightPixels = heightPixels;
            DisplayChanged?.Invoke();
        }

        internal static void StartExternalActivity(Intent intent)
        {
            ExternalActivityStarted?.Invoke(intent);
        }

        internal static void ShowDialog(AlertDialog dialog)
        {
            lock (s_OpenDialogs)
            {
                s_OpenDialogs.Add(dialog);
            }
            DialogShown?.Invoke(dialog);
        }

        internal static void DismissDialog(AlertDialog dialog)
        {
            lock (s_OpenDialogs)
            {
                s_OpenDialogs.Remove(dialog);
            }
            DialogDismissed?.Invoke(dialog);
        }

        internal static void ShowToast(string text)
        {
            ToastShown?.Invoke(text);
        }

        internal static void FinishActivity(Activity activity)
        {
            ActivityFinished?.Invoke(activity);
        }

        private static void Switch(ref bool field, bool value)
        {
            if (field != value)
            {
                field = value;
                SettingsChanged?.Invoke();
            }
        }
    }
}
