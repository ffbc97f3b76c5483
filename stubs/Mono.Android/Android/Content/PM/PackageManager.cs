// Stand-in for Mono.Android: Android.Content.PM.PackageManager, the phone's hardware features.
using Android.App;

namespace Android.Content.PM
{
    /// <summary>
    /// Answers which hardware features the phone has.
    /// </summary>
    public class PackageManager
    {
        /// <summary>
        /// NFC hardware.
        /// </summary>
        public const string FeatureNfc = "android.hardware.nfc";

        /// <summary>
        /// Bluetooth hardware.
        /// </summary>
        public const string FeatureBluetooth = "android.hardware.bluetooth";

        /// <summary>
        /// Whether the phone has the feature.
        /// </summary>
        public bool HasSystemFeature(string name)
        {
            lock (PhoneSystem.SystemFeatures)
            {
                return PhoneSystem.SystemFeatures.Contains(name);
            }
        }
    }
}
