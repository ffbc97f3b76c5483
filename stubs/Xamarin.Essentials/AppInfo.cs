// Stand-in for Xamarin.Essentials: AppInfo, the app's version and its page in the system settings.
using System.Reflection;
using Android.Content;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The app's version and build, and its settings page.
    /// </summary>
    public static class AppInfo
    {
        /// <summary>
        /// The app's version, e.g. "1.4.2".
        /// </summary>
        public static string VersionString => PackageVersion().ToString(3);

        /// <summary>
        /// The app's build number.
        /// </summary>
        public static string BuildString => PackageVersion().Revision.ToString();

        /// <summary>
        /// Opens the app's page in the system settings (ACTION_APPLICATION_DETAILS_SETTINGS,
        /// package:name), where the person can grant permissions.
        /// </summary>
        public static void ShowSettingsUI()
        {
            var intent = new Intent("android.settings.APPLICATION_DETAILS_SETTINGS", Android.Net.Uri.Parse("package:" + Platform.AppContext.PackageName));
            Platform.StartExternal(intent);
        }

        /// <summary>
        /// The version of the app's package: the assembly that holds the app's activity.
        /// </summary>
        private static System.Version PackageVersion()
        {
            return Platform.CurrentActivity.GetType().Assembly.GetName().Version;
        }
    }
}
