// Stand-in for Mono.Android: Android.Content.DialogClickEventArgs, which button of a dialog was pressed.
using System;

namespace Android.Content
{
    /// <summary>
    /// The button of a dialog that was pressed.
    /// </summary>
    public class DialogClickEventArgs : EventArgs
    {
        /// <summary>
        /// Arguments for the button.
        /// </summary>
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        /// <summary>
        /// The button (DialogButtonType).
        /// </summary>
        public int Which { get; }
    }
}
