/*
 * Help dialog that closes when CloseCommand runs. It accepts every close request, ignores its open
 * parameters and returns null parameters to the caller.
 */
using System;
using Prism.Commands;
using Prism.Services.Dialogs;

namespace MineTra.ViewModels
{
    public class MonitoringHelpViewModel : BaseViewModel, IDialogAware
    {
        public event Action<IDialogParameters> RequestClose;

        public DelegateCommand CloseCommand { get; private set; }

        public MonitoringHelpViewModel()
        {
            CloseCommand = new DelegateCommand(() =>
            {
                RequestClose?.Invoke(null);
            });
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
        }
    }
}
