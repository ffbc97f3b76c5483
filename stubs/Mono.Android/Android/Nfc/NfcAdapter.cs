// Stand-in for Mono.Android: Android.Nfc.NfcAdapter, the phone's NFC reader and its foreground dispatch.
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;

namespace Android.Nfc
{
    /// <summary>
    /// The phone's NFC reader. A tag the phone touches reaches an activity only while that activity
    /// is in the foreground and has foreground dispatch enabled.
    /// </summary>
    public sealed class NfcAdapter
    {
        /// <summary>A tag was discovered (any technology).</summary>
        public const string ActionTagDiscovered = "android.nfc.action.TAG_DISCOVERED";

        /// <summary>A tag with the technologies asked for was discovered.</summary>
        public const string ActionTechDiscovered = "android.nfc.action.TECH_DISCOVERED";

        /// <summary>The discovered Tag, an extra of the intent.</summary>
        public const string ExtraTag = "android.nfc.extra.TAG";

        private static readonly NfcAdapter s_Adapter = new NfcAdapter();
        private static readonly object s_Lock = new object();
        private static Dispatch s_Dispatch;

        private NfcAdapter()
        {
        }

        /// <summary>
        /// Whether the phone's NFC switch is on.
        /// </summary>
        public bool IsEnabled => PhoneSystem.NfcEnabled;

        /// <summary>
        /// The phone's reader, or null when it has no NFC.
        /// </summary>
        public static NfcAdapter GetDefaultAdapter(Context context)
        {
            return context.PackageManager.HasSystemFeature(PackageManager.FeatureNfc) ? s_Adapter : null;
        }

        /// <summary>
        /// Sends discovered tags to the activity, as the pending intent, while it is in the
        /// foreground: by technology when the tag has all technologies of one list, else as
        /// ActionTagDiscovered when a filter takes it (or there are neither filters nor lists).
        /// </summary>
        public void EnableForegroundDispatch(Activity activity, PendingIntent intent, IntentFilter[] filters, string[][] techLists)
        {
            lock (s_Lock)
            {
                s_Dispatch = new Dispatch(activity, intent, filters, techLists);
            }
        }

        /// <summary>
        /// Stops sending tags to the activity.
        /// </summary>
        public void DisableForegroundDispatch(Activity activity)
        {
            lock (s_Lock)
            {
                if (s_Dispatch?.Activity == activity)
                {
                    s_Dispatch = null;
                }
            }
        }

        /// <summary>
        /// [phone] The phone touched a tag: delivers it to the foreground activity's OnNewIntent, on
        /// the main thread, if NFC is on and that activity has foreground dispatch enabled for it.
        /// False when nothing received it.
        /// </summary>
        public static bool DispatchTag(Tag tag)
        {
            Dispatch dispatch;
            lock (s_Lock)
            {
                dispatch = s_Dispatch;
            }
            if (!PhoneSystem.NfcEnabled || dispatch == null || dispatch.Activity != PhoneSystem.CurrentActivity || !dispatch.Activity.IsResumed)
            {
                return false;
            }

            var techs = tag.GetTechList();
            string action;
            if (dispatch.TechLists != null && dispatch.TechLists.Any(list => list.All(techs.Contains)))
            {
                action = ActionTechDiscovered;
            }
            else if (dispatch.Filters != null ? dispatch.Filters.Any(f => f.MatchAction(ActionTagDiscovered)) : dispatch.TechLists == null)
            {
                action = ActionTagDiscovered;
            }
            else
            {
                return false;
            }

            var intent = new Intent(dispatch.PendingIntent.Intent) { Action = action };
            if ((dispatch.PendingIntent.Flags & PendingIntentFlags.Mutable) != 0)
            {
                intent.PutSystemExtra(ExtraTag, tag);
            }
            dispatch.Activity.PerformNewIntent(intent);
            return true;
        }

        private sealed class Dispatch
        {
            public Dispatch(Activity activity, PendingIntent pendingIntent, IntentFilter[] filters, string[][] techLists)
            {
                Activity = activity;
                PendingIntent = pendingIntent;
                Filters = filters;
                TechLists = techLists;
            }

            public Activity Activity { get; }

            public PendingIntent PendingIntent { get; }

            public IntentFilter[] Filters { get; }

            public string[][] TechLists { get; }
        }
    }
}
