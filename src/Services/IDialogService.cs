/*
 * Declares the dialog calls over Acr.UserDialogs types; confirm and prompt can take either plain
 * strings or that library's ConfirmConfig and PromptConfig objects.
 */
using System.Threading.Tasks;
using Acr.UserDialogs;

namespace MineTra.Services
{
    /// <summary>
    /// Alerts, toasts, confirmations and prompts shown to the user.
    /// </summary>
    public interface IDialogService
    {
        Task AlertAsync(string message, string title = null, string okText = null);

        Task AlertToastAsync(string message, string title = null, string okText = null);

        /// <summary>
        /// Returns nothing, so any answer reaches the caller only through callbacks set on the
        /// config.
        /// </summary>
        void Confirm(ConfirmConfig config);

        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null);

        Task<PromptResult> PromptAsync(PromptConfig config);

        Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "", InputType inputType = InputType.Default);
    }
}
