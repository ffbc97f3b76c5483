// Stand-in for Mono.Android: Android.Text.Util.MatchOptions, which kinds of links Linkify finds.
using System;

namespace Android.Text.Util
{
    /// <summary>
    /// The kinds of links Linkify finds.
    /// </summary>
    [Flags]
    public enum MatchOptions
    {
        /// <summary>Web addresses.</summary>
        WebUrls = 0x01,

        /// <summary>E-mail addresses.</summary>
        EmailAddresses = 0x02,

        /// <summary>Phone numbers.</summary>
        PhoneNumbers = 0x04,

        /// <summary>Street addresses.</summary>
        MapAddresses = 0x08,

        /// <summary>Every kind.</summary>
        All = 0x0F,
    }
}
