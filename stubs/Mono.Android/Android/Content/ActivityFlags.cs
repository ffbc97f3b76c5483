// Stand-in for Mono.Android: Android.Content.ActivityFlags, flags of an intent.
using System;

namespace Android.Content
{
    /// <summary>
    /// How the activity an intent starts is launched, and what it may read.
    /// </summary>
    [Flags]
    public enum ActivityFlags
    {
        /// <summary>The receiver may read the intent's URIs.</summary>
        GrantReadUriPermission = 0x00000001,

        /// <summary>Start in a task of its own.</summary>
        NewTask = 0x10000000,

        /// <summary>Deliver to the running activity (OnNewIntent) when it is on top.</summary>
        SingleTop = 0x20000000,
    }
}
