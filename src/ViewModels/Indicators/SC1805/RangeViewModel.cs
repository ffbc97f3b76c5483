using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services.Dialogs;

namespace MineTra.ViewModels.Indicators.SC1805
{
    /// <summary>
    /// Decimals option
    /// </summary>
    public class DecimalsViewModel
    {
        /// <summary>
        /// Text for decimals
        /// </summary>
        readonly string text;

        /// <summary>
        /// Decimal point places
        /// </summary>
        readonly int decimals;

        /// <summary>
        /// Decimals user interface
        /// </summary>
        public int Decimals => decimals;

        /// <summary>
        /// Customized constructor
        /// </summary>
        public DecimalsViewModel(int decimals, string text)
        {
            // The text is shown in the picker, with the range each decimal setting allows.
            this.text = text;
            // The device stores only this count; the text is never sent.
            this.decimals = decimals;
        }

        /// <summary>
        /// To string operator overload
        /// </summary>
        public override string ToString() => text;
    }

    /// <summary>
    /// SC1805 - Range view model
    /// </summary>
    public class RangeViewModel : BaseNavigationViewModel
    {
        /// <summary>
        /// View model to the device
        /// </summary>
        SC1805ViewModel deviceViewModel;

        /// <summary>
        /// Tag dialog command
        /// </summary>
        public ICommand TagDialogCommand { get; private set; }

        /// <summary>
        /// Decimals UI list
        /// </summary>
        public ObservableCollection<DecimalsViewModel> DecimalsSpan { get; internal set; }

        /// <summary>
        /// Range view model constructor
        /// </summary>
        public RangeViewModel(
                        IDialogService prismDialogService,
            INavigationService navigationService, IEventAggregator eventAggregator) : base(navigationService, eventAggregator)
        {
            // Each option's text shows the four-digit display range for its decimal count: 0 gives
            // -1999 to 9999, and 3 gives -1.999 to 9.999.
            Title = "Range";
            // Decimal counts outside 0 to 3 have no entry, so DecimalSpanSelect returns null for
            // them.
            DecimalsSpan = new ObservableCollection<DecimalsViewModel>();
            // Zero decimals covers the full integer span of the display.
            DecimalsSpan.Add(new DecimalsViewModel(0, "0 (-1999 .. 9999)"));
            DecimalsSpan.Add(new DecimalsViewModel(1, "1 (-199.9 .. 999.9)"));
            DecimalsSpan.Add(new DecimalsViewModel(2, "2 (-19.99 .. 99.99)"));
            // Three decimals is the highest option offered.
            DecimalsSpan.Add(new DecimalsViewModel(3, "3 (-1.999 .. 9.999)"));
        }

        /// <summary>
        /// Mode option list
        /// </summary>
        public DecimalsViewModel DecimalSpanSelect
        {
            // The selection is matched by decimal count.
            get
            {
                // Return bassed on saved item
                return DecimalsSpan.Where(x => x.Decimals == deviceViewModel?.Decimals).FirstOrDefault();
            }
            // This writes on every set, with no check for an equal value, then refreshes all
            // bindings.
            set
            {
                // Update
                deviceViewModel.Decimals = value.Decimals;
                // An empty name refreshes everything that depends on Decimals.
                RaisePropertyChanged("");
            }
        }

        /// <summary>
        /// On navigated to
        /// </summary>
        protected override void OnNavigatedTo(INavigationParameters parameters)
        {
            // When navigation mode is new
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                // Set device info
                deviceViewModel = (SC1805ViewModel)parameters["DeviceViewModel"];

                // Update UI
                RaisePropertyChanged("");
            }
        }

        /// <summary>
        /// Device viewmodel
        /// </summary>
        public SC1805ViewModel DeviceViewModel => deviceViewModel;
    }
}
