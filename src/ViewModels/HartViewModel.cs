/*
 * Edits the HART settings of the transmitter passed in on navigation: the polling address, chosen
 * from a fixed list of 64 entries, and the fixed current mode flag. Both properties read and write
 * the transmitter directly, and setting TransmitterViewModel re-announces them because their
 * values come from it.
 */
using Prism.Events;
using Prism.Navigation;
using System.Collections.Generic;
using System.Linq;

namespace MineTra.ViewModels
{
    public class HartViewModel : BaseNavigationViewModel
    {
        private TransmitterViewModel m_TransmitterViewModel;
        private List<HartPollingAddressViewModel> m_HartPollingAddresses;

        public HartViewModel(INavigationService navigationService, IEventAggregator eventAggregator) : base(navigationService, eventAggregator)
        {
            Title = "Hart";
            var addresses = new List<HartPollingAddressViewModel>();
            // Builds 64 entries with values 0 to 63 in ascending order, so
            // HartPollingAddresses.First() is address 0.
            for (ushort i = 0x00; i <= 0x3f; i++)
            {
                addresses.Add(new HartPollingAddressViewModel(i));
            }
            HartPollingAddresses = addresses;
        }

        public TransmitterViewModel TransmitterViewModel
        {
            get => m_TransmitterViewModel;
            set
            {
                SetProperty(ref m_TransmitterViewModel, value);
                RaisePropertyChanged(nameof(IsFixedCurrentMode));
                RaisePropertyChanged(nameof(HartPollingAddress));
            }
        }

        protected override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                TransmitterViewModel = parameters.GetValue<TransmitterViewModel>("TransmitterViewModel");
                // An address missing from the list, say 70, falls back to address 0, and assigning
                // it below writes 0 into the transmitter.
                var pollingAddress = HartPollingAddresses
                    .Where(current => current.Value == TransmitterViewModel.Transmitter.HartPollingAddress)
                    .DefaultIfEmpty(HartPollingAddresses.First())
                    .First();
                HartPollingAddress = pollingAddress;
            }

            base.OnNavigatedTo(parameters);
        }

        public List<HartPollingAddressViewModel> HartPollingAddresses
        {
            get => m_HartPollingAddresses;
            private set => SetProperty(ref m_HartPollingAddresses, value);
        }

        public HartPollingAddressViewModel HartPollingAddress
        {
            get
            {
                // Without a transmitter the first entry (address 0) is shown; with one, an address
                // outside 0 to 63 yields null.
                if (TransmitterViewModel?.Transmitter != null)
                {
                    return HartPollingAddresses.FirstOrDefault(current => current.Value == TransmitterViewModel.Transmitter.HartPollingAddress);
                }

                return m_HartPollingAddresses.First();
            }
            set
            {
                // Null values are ignored, as are writes made before a transmitter view model is
                // set.
                if (value == null || TransmitterViewModel == null)
                {
                    return;
                }

                TransmitterViewModel.Transmitter.HartPollingAddress = value.Value;
                RaisePropertyChanged(nameof(HartPollingAddress));
            }
        }

        public bool IsFixedCurrentMode
        {
            // Reads false when either the view model or its transmitter is missing.
            get => TransmitterViewModel?.Transmitter?.IsHartFixedCurrentMode ?? false;
            set
            {
                // Returns early when unchanged so no change notification is raised.
                if (TransmitterViewModel.Transmitter.IsHartFixedCurrentMode == value)
                {
                    return;
                }

                TransmitterViewModel.Transmitter.IsHartFixedCurrentMode = value;
                RaisePropertyChanged(nameof(IsFixedCurrentMode));
            }
        }
    }
}
