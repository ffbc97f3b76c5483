/*
 * Holds the transmitter view model for the range page, taken from the "TransmitterViewModel"
 * parameter on a fresh navigation.
 */
using Prism.Events;
using Prism.Navigation;



namespace MineTra.ViewModels
{
    public class RangeViewModel : BaseNavigationViewModel
    {
        private TransmitterViewModel m_TransmitterViewModel;

        public RangeViewModel(INavigationService navigationService, IEventAggregator eventAggregator) : base(navigationService, eventAggregator)
        {
            Title = "Range";
        }

        public TransmitterViewModel TransmitterViewModel
        {
            get => m_TransmitterViewModel;
            set => SetProperty(ref m_TransmitterViewModel, value);
        }

        protected override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                TransmitterViewModel = parameters.GetValue<TransmitterViewModel>("TransmitterViewModel");
            }
            else
            {
                // Any other arrival, such as returning from a subpage, re-announces the same
                // instance so bindings reread values that may have changed.
                RaisePropertyChanged(nameof(TransmitterViewModel));
            }
            base.OnNavigatedTo(parameters);
        }
    }
}
