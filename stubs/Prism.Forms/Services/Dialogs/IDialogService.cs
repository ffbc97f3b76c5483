// Stand-in for Prism.Forms: showing dialogs.
using System;

namespace Prism.Services.Dialogs
{
    /// <summary>
    /// Shows the registered dialogs.
    /// </summary>
    public interface IDialogService
    {
        /// <summary>
        /// Shows the dialog registered under the name over the current page; the callback gets the
        /// result once it closes.
        /// </summary>
        void ShowDialog(string name, IDialogParameters parameters = null, Action<IDialogResult> callback = null);
    }
}
