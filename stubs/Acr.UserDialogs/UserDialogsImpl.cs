// Stand-in for Acr.UserDialogs: the Android implementation of IUserDialogs, over Android.App.AlertDialog.Builder.
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Text;
using Android.Widget;

namespace Acr.UserDialogs
{
    /// <summary>
    /// Shows each dialog with an AlertDialog over the activity in the foreground; the person's
    /// button press (the button's handler) completes the task.
    /// </summary>
    internal class UserDialogsImpl : IUserDialogs
    {
        private readonly Activity m_Activity;
        private IProgressDialog m_Loading;

        /// <summary>
        /// Dialogs over the activity given at Init (null: the foreground one).
        /// </summary>
        public UserDialogsImpl(Activity activity)
        {
            m_Activity = activity;
        }

        /// <summary>
        /// The activity in the foreground, else the one given at Init.
        /// </summary>
        private Activity TopActivity => PhoneSystem.CurrentActivity ?? m_Activity;

        /// <summary>
        /// Shows the alert; completes when its button is pressed.
        /// </summary>
        public Task AlertAsync(AlertConfig config)
        {
            var answer = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            Activity activity = TopActivity;
            AlertDialog.Builder builder = NewBuilder(activity, config.Title, config.Message)
                .SetPositiveButton(config.OkText, (s, e) => answer.TrySetResult(true));
            activity.RunOnUiThread(() => builder.Show());
            return answer.Task;
        }

        /// <summary>
        /// An alert from the texts; null texts keep the defaults.
        /// </summary>
        public Task AlertAsync(string message, string title = null, string okText = null)
        {
            var config = new AlertConfig { Message = message, Title = title };
            config.OkText = okText ?? config.OkText;
            return AlertAsync(config);
        }

        /// <summary>
        /// Shows the question; completes with the answer, which OnAction also gets.
        /// </summary>
        public Task<bool> ConfirmAsync(ConfirmConfig config)
        {
            var answer = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            ShowConfirm(config, result => answer.TrySetResult(result));
            return answer.Task;
        }

        /// <summary>
        /// A question from the texts; null texts keep the defaults.
        /// </summary>
        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null)
        {
            var config = new ConfirmConfig { Message = message, Title = title };
            config.OkText = okText ?? config.OkText;
            config.CancelText = cancelText ?? config.CancelText;
            return ConfirmAsync(config);
        }

        /// <summary>
        /// Shows the question and returns at once.
        /// </summary>
        public void Confirm(ConfirmConfig config)
        {
            ShowConfirm(config, null);
        }

        /// <summary>
        /// Shows the prompt with a text field; completes with the button and the field's text.
        /// </summary>
        public Task<PromptResult> PromptAsync(PromptConfig config)
        {
            var answer = new TaskCompletionSource<PromptResult>(TaskCreationOptions.RunContinuationsAsynchronously);
            Activity activity = TopActivity;
            var field = new EditText(activity) { Hint = config.Placeholder, Text = config.Text };
            if (config.InputType == InputType.Password)
            {
                field.InputType = InputTypes.ClassText | InputTypes.TextVariationPassword;
            }
            AlertDialog.Builder builder = NewBuilder(activity, config.Title, config.Message)
                .SetView(field)
                .SetPositiveButton(config.OkText, (s, e) => answer.TrySetResult(new PromptResult(true, field.Text)))
                .SetNegativeButton(config.CancelText, (s, e) => answer.TrySetResult(new PromptResult(false, field.Text)));
            activity.RunOnUiThread(() => builder.Show());
            return answer.Task;
        }

        /// <summary>
        /// A prompt from the texts.
        /// </summary>
        public Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "", InputType inputType = InputType.Default)
        {
            var config = new PromptConfig { Message = message, Title = title, Placeholder = placeholder, InputType = inputType };
            config.OkText = okText ?? config.OkText;
            config.CancelText = cancelText ?? config.CancelText;
            return PromptAsync(config);
        }

        /// <summary>
        /// Replaces the loading dialog with a new one; the mask is not drawn on the phone's screen.
        /// </summary>
        public IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            m_Loading?.Dispose();
            m_Loading = Progress(title, onCancel, cancelText, show, maskType);
            return m_Loading;
        }

        /// <summary>
        /// Takes the loading dialog off the screen.
        /// </summary>
        public void HideLoading()
        {
            m_Loading?.Dispose();
            m_Loading = null;
        }

        /// <summary>
        /// A progress dialog over the foreground activity.
        /// </summary>
        public IProgressDialog Progress(ProgressDialogConfig config)
        {
            return new ProgressDialog(TopActivity, config);
        }

        /// <summary>
        /// A progress dialog from the texts; null texts keep the defaults.
        /// </summary>
        public IProgressDialog Progress(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            var config = new ProgressDialogConfig { OnCancel = onCancel, AutoShow = show };
            config.Title = title ?? config.Title;
            config.CancelText = cancelText ?? config.CancelText;
            return Progress(config);
        }

        /// <summary>
        /// Shows the question; the answer goes to the config's OnAction and then to answered.
        /// </summary>
        private void ShowConfirm(ConfirmConfig config, Action<bool> answered)
        {
            Activity activity = TopActivity;
            Action<bool> reply = result =>
            {
                config.OnAction?.Invoke(result);
                answered?.Invoke(result);
            };
            AlertDialog.Builder builder = NewBuilder(activity, config.Title, config.Message)
                .SetPositiveButton(config.OkText, (s, e) => reply(true))
                .SetNegativeButton(config.CancelText, (s, e) => reply(false));
            activity.RunOnUiThread(() => builder.Show());
        }

        /// <summary>
        /// A dialog that only a button closes, with the title (if any) and message.
        /// </summary>
        private static AlertDialog.Builder NewBuilder(Activity activity, string title, string message)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(activity).SetMessage(message).SetCancelable(false);
            if (title != null)
            {
                builder.SetTitle(title);
            }

            return builder;
        }
    }
}
