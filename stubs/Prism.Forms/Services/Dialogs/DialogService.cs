// Stand-in for Prism.Forms: dialogs shown as a layer over the current page.
using System;
using System.Collections.Generic;
using Prism.Ioc;
using Prism.Mvvm;
using Xamarin.Forms;

namespace Prism.Services.Dialogs
{
    /// <summary>
    /// Shows a registered dialog view, with its view model (an IDialogAware, by ViewModelLocator),
    /// as a layer over the current page. The open layers are in OpenDialogs for the phone to show.
    /// </summary>
    public class DialogService : IDialogService
    {
        private static readonly object m_Lock = new object();
        private static readonly List<OpenDialog> m_OpenDialogs = new List<OpenDialog>();

        private readonly Container m_Container;

        /// <summary>
        /// Creates the service over the container that holds the dialog registrations.
        /// </summary>
        internal DialogService(Container container)
        {
            m_Container = container;
        }

        /// <summary>
        /// Raised after a dialog opened or closed (on the thread that opened or closed it); read
        /// OpenDialogs then.
        /// </summary>
        public static event EventHandler OpenDialogsChanged;

        /// <summary>
        /// For the phone: the dialogs open now, oldest first, each a layer over the current page
        /// (Application.Current.MainPage's top page); the last one is on top and takes the input.
        /// Each gives its View to show and Close for the back key.
        /// </summary>
        public static IReadOnlyList<OpenDialog> OpenDialogs
        {
            get
            {
                lock (m_Lock)
                {
                    return m_OpenDialogs.ToArray();
                }
            }
        }

        /// <summary>
        /// Creates the view registered under the name and its view model, calls OnDialogOpened and
        /// adds the dialog to OpenDialogs. Throws when the name is not registered or the view
        /// model is not an IDialogAware.
        /// </summary>
        public void ShowDialog(string name, IDialogParameters parameters = null, Action<IDialogResult> callback = null)
        {
            var viewType = m_Container.GetDialogType(name);
            if (viewType == null)
            {
                throw new InvalidOperationException($"No dialog is registered as '{name}'.");
            }
            var view = (View)m_Container.Resolve(viewType, null);
            if (ViewModelLocator.GetAutowireViewModel(view) == null)
            {
                ViewModelLocator.SetAutowireViewModel(view, true);
            }
            if (!(view.BindingContext is IDialogAware dialogAware))
            {
                throw new InvalidOperationException($"The view model of the dialog '{name}' is not an IDialogAware.");
            }
            var dialog = new OpenDialog(name, view, dialogAware, callback, Remove);
            dialogAware.OnDialogOpened(parameters ?? new DialogParameters());
            lock (m_Lock)
            {
                m_OpenDialogs.Add(dialog);
            }
            OpenDialogsChanged?.Invoke(null, EventArgs.Empty);
        }

        private static void Remove(OpenDialog dialog)
        {
            lock (m_Lock)
            {
                m_OpenDialogs.Remove(dialog);
            }
            OpenDialogsChanged?.Invoke(null, EventArgs.Empty);
        }
    }
}
