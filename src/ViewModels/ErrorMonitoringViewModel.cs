/*
 * Lets the user pick how the transmitter signals a sensor break and a sensor short circuit. On a
 * fresh navigation the transmitter view model arrives as a parameter, and its ErrorIndications
 * fill two option lists with the same instances. The two Current properties map the transmitter's
 * stored raw values to those instances for display, and write the chosen indication back, setting
 * IsDirty on a real change. Setting TransmitterViewModel re-announces both Current properties,
 * since they are computed from it.
 */
using Prism.Events;
using Prism.Navigation;

using System.Collections.ObjectModel;
using System.Linq;

namespace MineTra.ViewModels
{
    public class ErrorMonitoringViewModel : BaseNavigationViewModel
    {
        private TransmitterViewModel m_TransmitterViewModel;
        /// <summary>
        /// Both lists hold the very objects from ErrorIndications, so the instance returned by a
        /// Current getter is one the picker already contains.
        /// </summary>
        public ObservableCollection<ErrorIndicationViewModel> SensorBreakOptions { get; internal set; }
        public ObservableCollection<ErrorIndicationViewModel> SensorShortOptions { get; internal set; }


        public ErrorMonitoringViewModel(INavigationService navigationService, IEventAggregator eventAggregator) : base(navigationService, eventAggregator)
        {
            Title = "Error monitoring";

            SensorBreakOptions = new ObservableCollection<ErrorIndicationViewModel>();
            SensorShortOptions = new ObservableCollection<ErrorIndicationViewModel>();
        }

        public TransmitterViewModel TransmitterViewModel
        {
            get => m_TransmitterViewModel;
            set
            {
                SetProperty(ref m_TransmitterViewModel, value);
                RaisePropertyChanged(nameof(CurrentSensorBreakValue));
                RaisePropertyChanged(nameof(CurrentSensorShortCircuitValue));
            }
        }

        protected override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                this.TransmitterViewModel = parameters.GetValue<TransmitterViewModel>("TransmitterViewModel");
                // The lists are cleared and refilled rather than replaced, so existing bindings to
                // the collections stay attached; nothing is added when there is no transmitter.
                SensorBreakOptions.Clear();
                SensorShortOptions.Clear();
                if (TransmitterViewModel != null && TransmitterViewModel.Transmitter != null)
                {
                    foreach (var errorIndication in this.TransmitterViewModel.ErrorIndications)
                    {
                        SensorBreakOptions.Add(errorIndication);
                        SensorShortOptions.Add(errorIndication);
                    }
                }
            }

            base.OnNavigatedTo(parameters);
        }

        public ErrorIndicationViewModel CurrentSensorBreakValue
        {
            get
            {
                if (TransmitterViewModel != null && TransmitterViewModel.Transmitter != null)
                {
                    // Looks up by the raw ErrorIndication value; if the transmitter holds a value
                    // not offered in ErrorIndications, the result is null.
                    return TransmitterViewModel.ErrorIndications.Where(x => x.ErrorIndication == this.TransmitterViewModel.Transmitter.SensorBreak).FirstOrDefault();
                }

                return null;
            }
            set
            {
                // A null, as a picker may send while its items are cleared, leaves the
                // transmitter's value untouched.
                if (value == null)
                {
                    return;
                }

                // Only a differing value sets IsDirty, so reselecting the current option leaves
                // the project clean; the change is still announced either way.
                if (TransmitterViewModel != null && TransmitterViewModel.Transmitter != null && TransmitterViewModel.Transmitter.SensorBreak != value.ErrorIndication)
                {
                    TransmitterViewModel.IsDirty = true;
                    TransmitterViewModel.Transmitter.SensorBreak = value.ErrorIndication;
                }
                RaisePropertyChanged(nameof(CurrentSensorBreakValue));
            }
        }

        public ErrorIndicationViewModel CurrentSensorShortCircuitValue
        {
            get
            {
                if (TransmitterViewModel != null && TransmitterViewModel.Transmitter != null)
                {
                    return TransmitterViewModel.ErrorIndications.Where(x => x.ErrorIndication == this.TransmitterViewModel.Transmitter.SensorShortCircuit).FirstOrDefault();
                }

                return null;
            }
            set
            {
                if (value == null)
                {
                    return;
                }

                if (TransmitterViewModel != null && TransmitterViewModel.Transmitter != null && TransmitterViewModel.Transmitter.SensorShortCircuit != value.ErrorIndication)
                {
                    TransmitterViewModel.IsDirty = true;
                    TransmitterViewModel.Transmitter.SensorShortCircuit = value.ErrorIndication;
                }
                RaisePropertyChanged(nameof(CurrentSensorShortCircuitValue));
            }
        }
    }
}
