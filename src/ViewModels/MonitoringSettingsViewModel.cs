/*
 * Picker dialog that gets its choices and a preselected item through its open parameters. It
 * returns the chosen item under "SelectedItem" when SelectCommand runs.
 */
using System;
using System.Collections.ObjectModel;
using Prism.Commands;
using Prism.Services.Dialogs;
using Xamarin.Forms.Internals;

namespace MineTra.ViewModels
{
    public class MonitoringSettingsViewModel : BaseViewModel, IDialogAware
    {
        object m_SelectedItem = null;

        public ObservableCollection<object> Items { get; private set; }
        public DelegateCommand SelectCommand { get; private set; }

        public event Action<IDialogParameters> RequestClose;

        public MonitoringSettingsViewModel()
        {
            Items = new ObservableCollection<object>();
            SelectCommand = new DelegateCommand(OnSelected);
        }
        private void OnSelected()
        {
            var parameters = new DialogParameters();
            parameters.Add("SelectedItem", m_SelectedItem);
            RequestClose?.Invoke(parameters);
        }
        public object SelectedItem
        {
            // The getter always returns null. A chosen value is kept only in m_SelectedItem and
            // leaves the dialog through SelectCommand.
            get { return null; }
            set
            {
                // Null is ignored, so an open call without a preselection or a cleared binding
                // keeps the previous choice.
                if (value == null)
                    return;
                SetProperty(ref m_SelectedItem, value);
            }
        }

        public bool CanCloseDialog()
        {
            return true;
        }

        public void OnDialogClosed()
        {
        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
            Items.Clear();
            // Every value stored under "Item" becomes an entry, and the list is rebuilt on each
            // open.
            parameters.GetValues<object>("Item").ForEach(X => Items.Add(X));
            SelectedItem = parameters.GetValue<object>("SelectedItem");
        }
    }
}
