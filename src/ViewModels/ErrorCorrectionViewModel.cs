/*
 * Holds the transmitter view model for the error correction page: a fresh navigation takes it from
 * the "TransmitterViewModel" parameter, and returning to the page re-announces the same instance
 * so bindings reread values changed meanwhile.
 */
using Prism.Events;
using Prism.Navigation;

namespace MineTra.ViewModels
{
    public class ErrorCorrectionViewModel : BaseNavigationViewModel
    {
        private TransmitterViewModel m_TransmitterViewModel;

        public TransmitterViewModel TransmitterViewModel
        {
            get => m_TransmitterViewModel;
            set => SetProperty(ref m_TransmitterViewModel, value);
        }

        public ErrorCorrectionViewModel(INavigationService navigationService, IEventAggregator eventAggregator) : base(navigationService, eventAggregator)
        {
            Title = "Error correction";
        }

        protected override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Any navigation mode other than New or Back neither replaces nor re-announces the
            // transmitter.
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                TransmitterViewModel = parameters.GetValue<TransmitterViewModel>("TransmitterViewModel");
            }
            else if (parameters.GetNavigationMode() == NavigationMode.Back)
            {
                RaisePropertyChanged(nameof(TransmitterViewModel));
            }

            base.OnNavigatedTo(parameters);
        }
    }
}
