/*
 * Stands in as a connect child that never connects. Enabling only sets its header and animation
 * flag from whether the NFC service reports NFC on, while disabling and showing settings do
 * nothing.
 */
using System.Threading.Tasks;
using MineTra.Services;
using Prism.Navigation;

namespace MineTra.ViewModels
{
    public class DummyConnectViewModel : ConnectViewModelBase
    {
        private INfcConnectionService m_NfcConnectionService;

        public DummyConnectViewModel(
            INavigationService navigationService,
            ISettingsService settingsService,
            IDialogService dialogService,
            INfcConnectionService nfcConnectionService)
            : base(navigationService, settingsService, dialogService)
        {
            m_NfcConnectionService = nfcConnectionService;
        }

        public override Task DisableAsync()
        {
            return Task.CompletedTask;
        }
        
        public override Task EnableAsync()
        {
            // A null NFC service counts as NFC off, which gives an empty header and no animation.
            if (m_NfcConnectionService?.IsNfcEnabled ?? false)
            {
                Header = "Move close to Transmitter";
                IsAnimating = true;
            }
            else 
            {
                Header = "";
                IsAnimating = false;
            }
            
            return Task.CompletedTask;
        }

        public override void ShowSettings()
        {
        }
    }
}
