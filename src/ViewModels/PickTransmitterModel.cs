/*
 * Shows a list of transmitter items handed in by the opener and returns the one the user picks.
 * OnDialogOpened fills Transmitters from the "Transmitters" dialog parameter.
 * TransmitterSelectedCommand passes the chosen name to TransmitterSelected, which closes the
 * dialog through RequestClose with that name under "Selected".
 */
using ImTools;
using Prism.Commands;
using Prism.Services.Dialogs;
using System;
using System.Collections.ObjectModel;

namespace MineTra.ViewModels
{
    public class PickTransmitterModel : BaseViewModel, IDialogAware
    {
        private string m_SelectedTransmitterName;
        public PickTransmitterModel()
        {
            Transmitters = new ObservableCollection<PickTransmitterItem>();
            TransmitterSelectedCommand = new DelegateCommand<string>(TransmitterSelected);
        }

        #region Commands

        public DelegateCommand<string> TransmitterSelectedCommand { get; private set; }

        #endregion

        #region IDialogAware

        public event Action<IDialogParameters> RequestClose;

        public void OnDialogOpened(IDialogParameters parameters)
        {
            try
            {
                // Cleared first so that opening the dialog again replaces the list instead of
                // appending to it.
                Transmitters.Clear();
                parameters.GetValue<PickTransmitterItem[]>("Transmitters").ForEach(x => Transmitters.Add(x));
            }
            catch (Exception ex)
            {
            }
        }

        private void TransmitterSelected(string name)
        {
            IDialogParameters parameters = new DialogParameters();
            parameters.Add("Selected", name);
            // RequestClose is the event the Prism dialog service listens to; raising it ends the
            // dialog and hands these parameters to the caller's callback.
            RequestClose(parameters);
        }

        public string SelectedTransmitterName
        {
            get
            {
                return m_SelectedTransmitterName;
            }
            set
            {
                SetProperty(ref m_SelectedTransmitterName, value);
            }
        }

        public ObservableCollection<PickTransmitterItem> Transmitters { get; private set; }

        public bool CanCloseDialog()
        {
            return true;
        }

        public void OnDialogClosed()
        {
        }

        #endregion
    }
}
