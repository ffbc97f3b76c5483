// Stand-in for Mono.Android: Android.Text.InputTypes, what kind of text an edit text takes.
using System;

namespace Android.Text
{
    /// <summary>
    /// The class of text an edit text takes, with its flags.
    /// </summary>
    [Flags]
    public enum InputTypes
    {
        /// <summary>Plain text.</summary>
        ClassText = 0x00000001,

        /// <summary>Numbers.</summary>
        ClassNumber = 0x00000002,

        /// <summary>A password: shown hidden.</summary>
        TextVariationPassword = 0x00000080,

        /// <summary>Numbers may have a sign.</summary>
        NumberFlagSigned = 0x00001000,

        /// <summary>Numbers may have a decimal point.</summary>
        NumberFlagDecimal = 0x00002000,
    }
}
