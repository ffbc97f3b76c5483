// Stand-in for Prism.Forms: one open dialog, a layer over the current page.
using System;
using Xamarin.Forms;

namespace Prism.Services.Dialogs
{
    /// <summary>
    /// For the phone: a dialog that is open (DialogService.OpenDialogs). It closes when its view
    /// model raises RequestClose or when Close is called (the back key).
    /// </summary>
    public class OpenDialog
    {
        private readonly IDialogAware m_DialogAware;
        private readonly Action<IDialogResult> m_Callback;
        private readonly Action<OpenDialog> m_Removed;

        /// <summary>
        /// Opens the dialog's layer: it listens to the view model's RequestClose.
        /// </summary>
        internal OpenDialog(string name, View view, IDialogAware dialogAware, Action<IDialogResult> callback, Action<OpenDialog> removed)
        {
            Name = name;
            View = view;
            m_DialogAware = dialogAware;
            m_Callback = callback;
            m_Removed = removed;
            m_DialogAware.RequestClose += OnRequestClose;
        }

        /// <summary>
        /// The name the dialog was shown under.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The dialog's view (its BindingContext is the view model): what the phone shows and
        /// lets the user act on.
        /// </summary>
        public View View { get; }

        /// <summary>
        /// The back key: closes the dialog unless its view model's CanCloseDialog says no; the
        /// caller's callback gets a result with null Parameters. Returns whether it closed.
        /// </summary>
        public bool Close()
        {
            return Close(null);
        }

        private void OnRequestClose(IDialogParameters parameters)
        {
            Close(parameters);
        }

        private bool Close(IDialogParameters parameters)
        {
            if (!m_DialogAware.CanCloseDialog())
            {
                return false;
            }
            m_DialogAware.RequestClose -= OnRequestClose;
            m_Removed(this);
            m_DialogAware.OnDialogClosed();
            m_Callback?.Invoke(new DialogResult(parameters));
            return true;
        }
    }
}
