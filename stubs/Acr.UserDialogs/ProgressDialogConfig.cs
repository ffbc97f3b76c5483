// Stand-in for Acr.UserDialogs: ProgressDialogConfig, what a loading or progress dialog shows.
using System;

namespace Acr.UserDialogs
{
    /// <summary>
    /// A loading or progress dialog: its title and an optional cancel button.
    /// </summary>
    public class ProgressDialogConfig
    {
        /// <summary>
        /// The title.
        /// </summary>
        public string Title { get; set; } = "Loading";

        /// <summary>
        /// Run when the person presses the cancel button; no button when null.
        /// </summary>
        public Action OnCancel { get; set; }

        /// <summary>
        /// The cancel button's text.
        /// </summary>
        public string CancelText { get; set; } = "Cancel";

        /// <summary>
        /// Whether the dialog is shown as soon as it is made.
        /// </summary>
        public bool AutoShow { get; set; } = true;
    }
}
