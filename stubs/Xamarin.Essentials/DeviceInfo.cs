// Stand-in for Xamarin.Essentials: DeviceInfo, facts about the phone, read from Android's Build.
using System;
using Android.OS;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The phone's maker, model, Android version, platform and kind.
    /// </summary>
    public static class DeviceInfo
    {
        /// <summary>
        /// The phone's maker (Build.Manufacturer).
        /// </summary>
        public static string Manufacturer => Build.Manufacturer;

        /// <summary>
        /// The phone's model (Build.Model).
        /// </summary>
        public static string Model => Build.Model;

        /// <summary>
        /// The Android version (Build.VERSION.Release); a bare "13" reads as 13.0.
        /// </summary>
        public static Version Version
        {
            get
            {
                string release = Build.VERSION.Release;
                if (int.TryParse(release, out int major))
                {
                    return new Version(major, 0);
                }

                return Version.TryParse(release, out Version version) ? version : new Version(0, 0);
            }
        }

        /// <summary>
        /// Android.
        /// </summary>
        public static DevicePlatform Platform => DevicePlatform.Android;

        /// <summary>
        /// The app runs on a phone.
        /// </summary>
        public static DeviceIdiom Idiom => DeviceIdiom.Phone;
    }
}
