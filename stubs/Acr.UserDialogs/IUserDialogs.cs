// Stand-in for Acr.UserDialogs: IUserDialogs, the dialogs the app shows.
using System;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    /// <summary>
    /// Alerts, confirms, prompts and loading/progress dialogs; each task completes when the
    /// person answers.
    /// </summary>
    public interface IUserDialogs
    {
        /// <summary>
        /// Shows the alert; completes when it is acknowledged.
        /// </summary>
        Task AlertAsync(AlertConfig config);

        /// <summary>
        /// Shows an alert with the message, title and button text.
        /// </summary>
        Task AlertAsync(string message, string title = null, string okText = null);

        /// <summary>
        /// Shows the question; true when the person chose OK (or Yes).
        /// </summary>
        Task<bool> ConfirmAsync(ConfirmConfig config);

        /// <summary>
        /// Shows a question with the message, title and button texts.
        /// </summary>
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null);

        /// <summary>
        /// Shows the question without waiting; the config's OnAction gets the answer.
        /// </summary>
        void Confirm(ConfirmConfig config);

        /// <summary>
        /// Asks for a text.
        /// </summary>
        Task<PromptResult> PromptAsync(PromptConfig config);

        /// <summary>
        /// Asks for a text with the message, title, button texts and placeholder.
        /// </summary>
        Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "", InputType inputType = InputType.Default);

        /// <summary>
        /// The loading dialog, replacing the one shown before.
        /// </summary>
        IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null);

        /// <summary>
        /// Hides the loading dialog.
        /// </summary>
        void HideLoading();

        /// <summary>
        /// A progress dialog as the config describes.
        /// </summary>
        IProgressDialog Progress(ProgressDialogConfig config);

        /// <summary>
        /// A progress dialog with the title and an optional cancel button.
        /// </summary>
        IProgressDialog Progress(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null);
    }
}
