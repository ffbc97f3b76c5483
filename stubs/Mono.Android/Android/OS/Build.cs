// Stand-in for Mono.Android: Android.OS.Build, the phone's system version.
namespace Android.OS
{
    /// <summary>
    /// What the phone is and runs.
    /// </summary>
    public static class Build
    {
        /// <summary>
        /// Who made the phone: the simulated phone of stubs/Phone.
        /// </summary>
        public static string Manufacturer { get; } = "Stand-in";

        /// <summary>
        /// The phone's model.
        /// </summary>
        public static string Model { get; } = "Phone";

        /// <summary>
        /// The Android version the phone runs: Android 13 (API 33).
        /// </summary>
        public static class VERSION
        {
            /// <summary>
            /// The API level.
            /// </summary>
            public static BuildVersionCodes SdkInt { get; } = BuildVersionCodes.Tiramisu;

            /// <summary>
            /// The version as users see it.
            /// </summary>
            public static string Release { get; } = "13";
        }
    }
}
