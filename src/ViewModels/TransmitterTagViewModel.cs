/*
 * Tag and user sign page that receives the TransmitterViewModel to edit when it is opened as a new
 * page. On back navigation, the existing TransmitterViewModel is kept unchanged. The page title is
 * set once in the constructor.
 */
using Prism.Events;
using Prism.Navigation;

namespace MineTra.ViewModels
{
    public class TransmitterTagViewModel : BaseNavigationViewModel
    {
        public TransmitterTagViewModel(INavigationService navigationService, IEventAggregator eventAggregator) : base(navigationService, eventAggregator)
        {
            this.Title = "Tag / User sign";
        }

        private TransmitterViewModel m_TransmitterViewModel;
        public TransmitterViewModel TransmitterViewModel
        {
            get { return this.m_TransmitterViewModel; }
            set { SetProperty(ref m_TransmitterViewModel, value); }
        }

        protected override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                this.TransmitterViewModel = parameters.GetValue<TransmitterViewModel>("TransmitterViewModel");
                this.RaisePropertyChanged("OnNavigatedTo");
            }
            base.OnNavigatedTo(parameters);
        }
    }
}
