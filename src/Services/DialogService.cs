/*
 * Wraps the Acr.UserDialogs singleton for alerts, confirmations, prompts and progress dialogs. It
 * shows toasts on the Prism application's main page through the Xamarin Community Toolkit. Most
 * methods forward their arguments unchanged; only the string alert and the toast catch errors.
 */
using System;
using Acr.UserDialogs;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.CommunityToolkit.Extensions;
using Color = Xamarin.Forms.Color;

namespace MineTra.Services
{
    public class DialogService : IDialogService
    {

        private IUserDialogs UserDialog { get; set; }
        public DialogService()
        {
            // Takes the shared instance once at construction, so every call goes to the same
            // UserDialogs object.
            UserDialog = UserDialogs.Instance;
        }

        public async Task AlertAsync(AlertConfig config)
        {
            // Unlike the string overload below, errors from this call reach the caller.
            await UserDialog.AlertAsync(config);
        }

        public async Task AlertAsync(string message, string title = null, string okText = null)
        {
            try
            {
                await UserDialog.AlertAsync(message, title, okText);
            }
            catch (System.Exception)
            {

            }
        }
        public async Task AlertToastAsync(string message, string title = null, string okText = null)
        {
            try
            {
                // A null title becomes empty, so the toast text then starts with a bare colon.
                if (title == null)
                    title = string.Empty;
                var toastOptions = new ToastOptions();


                // The title is upper-cased and joined without a space; for example, "Error" and
                // "Failed" give "ERROR:Failed".
                toastOptions.MessageOptions.Message = title.ToUpper() + ":" + message;
                toastOptions.MessageOptions.Foreground = Xamarin.Forms.Color.Black;
                // Left, top, right and bottom padding are 4, 0, 4 and 32.
                toastOptions.MessageOptions.Padding = new Thickness(4,0,4,32);
                toastOptions.BackgroundColor = Xamarin.Forms.Color.LightGray;
                toastOptions.Duration = TimeSpan.FromSeconds(5);
                toastOptions.CornerRadius = 8;
                // Needs the application's main page to be set; any failure here or while showing
                // the toast is swallowed.
                var page =Prism.PrismApplicationBase.Current.MainPage;
                await page.DisplayToastAsync(toastOptions);
            }
            catch (System.Exception)
            {
            }
            // The half-second pause runs on every path, including after a swallowed error.
            await Task.Delay(500);
        }


        public async Task<bool> ConfirmAsync(ConfirmConfig config)
        {
            // True when the user chooses the OK button.
            bool result = await UserDialog.ConfirmAsync(config);
            return result;
        }

        public async Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null)
        {
            bool result = await UserDialog.ConfirmAsync(message, title, okText, cancelText);
            return result;
        }

        public void Confirm(ConfirmConfig config)
        {
            UserDialog.Confirm(config);
        }

        public void HideLoading()
        {
            UserDialog.HideLoading();
        }

        public IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            return UserDialog.Loading(title, onCancel, cancelText, show, maskType);
        }

        public IProgressDialog Progress(ProgressDialogConfig config)
        {
            return UserDialog.Progress(config);
        }

        public IProgressDialog Progress(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            return UserDialog.Progress(title, onCancel, cancelText, show, maskType);
        }

        public async  Task<PromptResult> PromptAsync(PromptConfig config)
        {
            PromptResult result = await UserDialog.PromptAsync(config);
            return result;
        }

        public async Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "", Acr.UserDialogs.InputType inputType = Acr.UserDialogs.InputType.Default)
        {
            // The placeholder defaults to an empty string and the input type to Default. The
            // result carries the entered text and whether OK was chosen.
            PromptResult result = await UserDialog.PromptAsync(message, title, okText, cancelText, placeholder, inputType);
            return result;
        }

    }
}
