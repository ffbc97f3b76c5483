// Stand-in for Mono.Android: Android.Views.GravityFlags, where content sits in a view.
using System;

namespace Android.Views
{
    /// <summary>
    /// Where content sits inside a view.
    /// </summary>
    [Flags]
    public enum GravityFlags
    {
        /// <summary>Against the right edge.</summary>
        Right = 0x05,
    }
}
