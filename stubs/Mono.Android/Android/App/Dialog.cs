// Stand-in for Mono.Android: Android.App.Dialog, a window over the activity.
using System;

namespace Android.App
{
    /// <summary>
    /// A window shown over the activity until dismissed.
    /// </summary>
    public class Dialog
    {
        /// <summary>
        /// Raised when the dialog is cancelled (back key on a cancelable dialog).
        /// </summary>
        public event EventHandler CancelEvent;

        /// <summary>
        /// Whether the dialog is on the screen.
        /// </summary>
        public bool IsShowing { get; private set; }

        /// <summary>
        /// Whether the back key cancels the dialog.
        /// </summary>
        protected bool Cancelable { get; set; } = true;

        /// <summary>
        /// Puts the dialog on the screen.
        /// </summary>
        public virtual void Show()
        {
            IsShowing = true;
        }

        /// <summary>
        /// Takes the dialog off the screen.
        /// </summary>
        public virtual void Dismiss()
        {
            IsShowing = false;
        }

        /// <summary>
        /// Cancels the dialog: CancelEvent, then dismissed.
        /// </summary>
        public void Cancel()
        {
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }

        /// <summary>
        /// The back key while the dialog is on top: cancels it when it is cancelable.
        /// </summary>
        public virtual void OnBackPressed()
        {
            if (Cancelable)
            {
                Cancel();
            }
        }
    }
}
