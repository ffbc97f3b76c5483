// Stand-in for Mono.Android: Android.App.AlertDialog and its Builder, shown on the phone's screen.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;

namespace Android.App
{
    /// <summary>
    /// A dialog with a title, a message, an optional view and up to three buttons. The phone shows it
    /// and presses its buttons.
    /// </summary>
    public class AlertDialog : Dialog
    {
        private readonly Dictionary<int, (string Text, EventHandler<DialogClickEventArgs> Handler)> m_Buttons = new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>();

        private AlertDialog()
        {
        }

        /// <summary>
        /// The title.
        /// </summary>
        public string Title { get; private set; }

        /// <summary>
        /// The message.
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// The view under the message (an EditText for a prompt), or null.
        /// </summary>
        public Views.View View { get; private set; }

        /// <summary>
        /// [phone] The buttons in screen order (neutral, negative, positive): which (DialogButtonType)
        /// and text.
        /// </summary>
        public IReadOnlyList<(int Which, string Text)> Buttons => m_Buttons.OrderBy(pair => pair.Key).Select(pair => (pair.Key, pair.Value.Text)).ToList();

        /// <summary>
        /// Puts the dialog on the phone's screen.
        /// </summary>
        public override void Show()
        {
            if (!IsShowing)
            {
                base.Show();
                PhoneSystem.ShowDialog(this);
            }
        }

        /// <summary>
        /// Takes the dialog off the phone's screen.
        /// </summary>
        public override void Dismiss()
        {
            if (IsShowing)
            {
                base.Dismiss();
                PhoneSystem.DismissDialog(this);
            }
        }

        /// <summary>
        /// [phone] Presses a button: its handler runs on the main thread, then the dialog is dismissed.
        /// </summary>
        public void PerformClick(int which)
        {
            Looper.MainLooper.Invoke(() =>
            {
                m_Buttons[which].Handler?.Invoke(this, new DialogClickEventArgs(which));
                Dismiss();
            });
        }

        /// <summary>
        /// Builds an alert dialog.
        /// </summary>
        public class Builder
        {
            private readonly AlertDialog m_Dialog = new AlertDialog();

            /// <summary>
            /// A builder for a dialog over the context's activity.
            /// </summary>
            public Builder(Context context)
            {
            }

            /// <summary>
            /// Sets the title.
            /// </summary>
            public Builder SetTitle(string title)
            {
                m_Dialog.Title = title;
                return this;
            }

            /// <summary>
            /// Sets the message.
            /// </summary>
            public Builder SetMessage(string message)
            {
                m_Dialog.Message = message;
                return this;
            }

            /// <summary>
            /// Sets the view under the message.
            /// </summary>
            public Builder SetView(Views.View view)
            {
                m_Dialog.View = view;
                return this;
            }

            /// <summary>
            /// Whether the back key cancels the dialog.
            /// </summary>
            public Builder SetCancelable(bool cancelable)
            {
                m_Dialog.Cancelable = cancelable;
                return this;
            }

            /// <summary>
            /// Sets the positive button.
            /// </summary>
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                return SetButton(DialogButtonType.Positive, text, handler);
            }

            /// <summary>
            /// Sets the negative button.
            /// </summary>
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                return SetButton(DialogButtonType.Negative, text, handler);
            }

            /// <summary>
            /// The dialog, not yet shown.
            /// </summary>
            public AlertDialog Create()
            {
                return m_Dialog;
            }

            /// <summary>
            /// Creates the dialog and shows it.
            /// </summary>
            public AlertDialog Show()
            {
                m_Dialog.Show();
                return m_Dialog;
            }

            private Builder SetButton(DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler)
            {
                m_Dialog.m_Buttons[(int)which] = (text, handler);
                return this;
            }
        }
    }
}
