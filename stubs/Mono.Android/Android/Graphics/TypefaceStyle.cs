// Stand-in for Mono.Android: Android.Graphics.TypefaceStyle.
using System;

namespace Android.Graphics
{
    /// <summary>
    /// The style bits of a typeface.
    /// </summary>
    [Flags]
    public enum TypefaceStyle
    {
        /// <summary>Regular.</summary>
        Normal = 0,

        /// <summary>Bold.</summary>
        Bold = 1,

        /// <summary>Italic.</summary>
        Italic = 2,
    }
}
