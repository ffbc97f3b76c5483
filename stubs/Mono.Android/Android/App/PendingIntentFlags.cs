// Stand-in for Mono.Android: Android.App.PendingIntentFlags.
using System;

namespace Android.App
{
    /// <summary>
    /// How a pending intent may be used by the system.
    /// </summary>
    [Flags]
    public enum PendingIntentFlags
    {
        /// <summary>The system may fill in the intent's extras when it sends it (the NFC tag).</summary>
        Mutable = 0x02000000,
    }
}
