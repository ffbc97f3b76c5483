/*
 * Edits the transmitter's output filter level and the direction of its current loop span. The span
 * is offered as two fixed choices, 4 to 20 and 20 to 4. Choosing one is translated into the
 * transmitter's low value, high value and OutputInverted flag, and navigation does the reverse to
 * preselect the matching choice. Every write that actually changes the transmitter also sets
 * IsDirty on its view model.
 */
using MineTra.Utilities;
using Prism.Events;
using Prism.Navigation;
using System.Linq;

namespace MineTra.ViewModels
{
    public class OutputViewModel : BaseNavigationViewModel
    {
        private CurrentLoopViewModel m_CurrentLoopValue;
        private TransmitterViewModel m_TransmitterViewModel;

        public OutputViewModel(INavigationService navigationService, IEventAggregator eventAggregator) : base(navigationService, eventAggregator)
        {
            Title = "Output";
            // Each entry holds the left and right span ends as displayed; the second is the
            // inverted output.
            CurrentLoopValues = new[]
            {
                new CurrentLoopViewModel(4,   20),
                new CurrentLoopViewModel(20,  4),
            };
        }

        /// <summary>
        /// Falls back to an empty array, so a bound picker has no items when no transmitter view
        /// model is set.
        /// </summary>
        public double[] FilterLevels => TransmitterViewModel?.Transmitter.FilterLevels ?? new double[] { };
        public double FilterLevel
        {
            get => TransmitterViewModel?.Transmitter.FilterLevel ?? 0;
            set
            {
                // Compared with NearlyEqual rather than ==, and the change is raised only when the
                // value is written.
                if ((TransmitterViewModel?.Transmitter != null) && (!TransmitterViewModel.Transmitter.FilterLevel.NearlyEqual(value, double.Epsilon)))
                {
                    TransmitterViewModel.Transmitter.FilterLevel = value;
                    TransmitterViewModel.IsDirty = true;
                    RaisePropertyChanged(nameof(FilterLevel));
                }
            }
        }

        public CurrentLoopViewModel[] CurrentLoopValues { get; private set; }

        public CurrentLoopViewModel CurrentLoopValue
        {
            get => m_CurrentLoopValue;
            set
            {
                // SetProperty returns false when the same choice is assigned again, so the
                // transmitter is not touched.
                if (!SetProperty(ref m_CurrentLoopValue, value))
                {
                    return;
                }

                if (value == null)
                {
                    return;
                }

                double lowCurrent = value.SpanLeftCurrentLoopValue;
                double highCurrent = value.SpanRightCurrentLoopValue;
                byte inverted = 0;
                // Orders the two ends: for the 20 to 4 choice, left 20 is not below right 4, so
                // low becomes 4, high 20 and inverted 1; equal ends would also count as inverted.
                if (value.SpanLeftCurrentLoopValue < value.SpanRightCurrentLoopValue)
                {

                    lowCurrent = value.SpanLeftCurrentLoopValue;
                    highCurrent = value.SpanRightCurrentLoopValue;
                    inverted = 0;
                }
                else
                {
                    lowCurrent = value.SpanRightCurrentLoopValue;
                    highCurrent = value.SpanLeftCurrentLoopValue;
                    inverted = 1;
                }
                // All three values are rewritten together when any one differs, so the project is
                // flagged dirty only on an actual change.
                if (!lowCurrent.NearlyEqual(TransmitterViewModel.Transmitter.SpanLowCurrentLoopValue, double.Epsilon) || !highCurrent.NearlyEqual(TransmitterViewModel.Transmitter.SpanHighCurrentLoopValue, double.Epsilon) || inverted != TransmitterViewModel.Transmitter.OutputInverted)
                {
                    TransmitterViewModel.Transmitter.SpanLowCurrentLoopValue = lowCurrent;
                    TransmitterViewModel.Transmitter.SpanHighCurrentLoopValue = highCurrent;
                    TransmitterViewModel.Transmitter.OutputInverted = inverted;
                    TransmitterViewModel.IsDirty = true;
                }
            }
        }

        public TransmitterViewModel TransmitterViewModel
        {
            get => m_TransmitterViewModel;
            set
            {
                SetProperty(ref m_TransmitterViewModel, value);
                RaisePropertyChanged(nameof(FilterLevels));
                RaisePropertyChanged(nameof(FilterLevel));
            }
        }

        protected override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                TransmitterViewModel = parameters.GetValue<TransmitterViewModel>("TransmitterViewModel");

                // Reverse of the setter: with OutputInverted 0 the choice must read low to high,
                // with 1 high to low. For example, low 4, high 20 and inverted 1 match the 20 to 4
                // choice. Spans are compared with exact ==.
                var selectedCurrentLoop = CurrentLoopValues
                    .FirstOrDefault(current => (TransmitterViewModel.Transmitter.OutputInverted == 0 && current.SpanLeftCurrentLoopValue == TransmitterViewModel.Transmitter.SpanLowCurrentLoopValue && current.SpanRightCurrentLoopValue == TransmitterViewModel.Transmitter.SpanHighCurrentLoopValue) ||
                        (TransmitterViewModel.Transmitter.OutputInverted == 1 && current.SpanRightCurrentLoopValue == TransmitterViewModel.Transmitter.SpanLowCurrentLoopValue && current.SpanLeftCurrentLoopValue == TransmitterViewModel.Transmitter.SpanHighCurrentLoopValue));

                // With no match, the 4 to 20 choice is selected, and the setter then writes 4, 20
                // and 0 into the transmitter where they differ, unless that choice is already the
                // current selection.
                if (selectedCurrentLoop == null)
                    selectedCurrentLoop = CurrentLoopValues.First();
                CurrentLoopValue = selectedCurrentLoop;
            }

     
            base.OnNavigatedTo(parameters);
        }

    }
}
