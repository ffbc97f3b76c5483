// Stand-in for Mono.Android: Android.App.PendingIntent, an intent the system sends to the app later.
using Android.Content;

namespace Android.App
{
    /// <summary>
    /// An intent for an activity of the app, kept by the system to deliver later.
    /// </summary>
    public class PendingIntent
    {
        private PendingIntent(Intent intent, PendingIntentFlags flags)
        {
            Intent = intent;
            Flags = flags;
        }

        /// <summary>
        /// The intent to deliver.
        /// </summary>
        internal Intent Intent { get; }

        /// <summary>
        /// Whether the system may fill in extras.
        /// </summary>
        internal PendingIntentFlags Flags { get; }

        /// <summary>
        /// A pending intent that starts (or, single-top, reaches) an activity.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return new PendingIntent(new Intent(intent), flags);
        }
    }
}
