// Stand-in for Prism.Forms: the view model of a dialog.
using System;

namespace Prism.Services.Dialogs
{
    /// <summary>
    /// Implemented by a dialog's view model.
    /// </summary>
    public interface IDialogAware
    {
        /// <summary>
        /// Raised by the view model to close the dialog with these parameters (they reach the
        /// caller's callback).
        /// </summary>
        event Action<IDialogParameters> RequestClose;

        /// <summary>
        /// Asked before every close; false keeps the dialog open.
        /// </summary>
        bool CanCloseDialog();

        /// <summary>
        /// Called after the dialog is taken off the screen, before the caller's callback.
        /// </summary>
        void OnDialogClosed();

        /// <summary>
        /// Called with the caller's parameters (empty ones when none were given) as the dialog
        /// opens.
        /// </summary>
        void OnDialogOpened(IDialogParameters parameters);
    }
}
