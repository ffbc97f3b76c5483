// Stand-in for Mono.Android: Android.Content.Res.Resources, here only the screen's metrics.
using Android.App;
using Android.Util;

namespace Android.Content.Res
{
    /// <summary>
    /// The app's resources: the metrics of the phone's screen.
    /// </summary>
    public class Resources
    {
        /// <summary>
        /// The screen's current size and density.
        /// </summary>
        public DisplayMetrics DisplayMetrics => PhoneSystem.DisplayMetrics;
    }
}
