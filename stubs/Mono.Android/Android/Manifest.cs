// Stand-in for Mono.Android: Android.Manifest, the names of the permissions an app asks for.
namespace Android
{
    /// <summary>
    /// Names from the Android manifest.
    /// </summary>
    public static class Manifest
    {
        /// <summary>
        /// Permission names.
        /// </summary>
        public static class Permission
        {
            /// <summary>Scan for Bluetooth devices (Android 12 and later).</summary>
            public const string BluetoothScan = "android.permission.BLUETOOTH_SCAN";

            /// <summary>Connect to Bluetooth devices (Android 12 and later).</summary>
            public const string BluetoothConnect = "android.permission.BLUETOOTH_CONNECT";

            /// <summary>Precise location (Bluetooth scanning before Android 12).</summary>
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";

            /// <summary>Approximate location.</summary>
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
        }
    }
}
