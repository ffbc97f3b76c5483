using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using MineTra.Devices.Indicators.SC1805;
using MineTra.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services.Dialogs;

namespace MineTra.ViewModels.Indicators.SC1805
{
    /// <summary>
    /// SC1805 - Error correction view model
    /// </summary>
    public class ErrorCorrectionViewModel : BaseNavigationViewModel
    {
        /// <summary>
        /// View model to the device
        /// </summary>
        SC1805ViewModel deviceViewModel;

        /// <summary>
        /// Tag dialog command
        /// </summary>
        public ICommand TagDialogCommand { get; private set; }

        #region Backlight mode UI list

        /// <summary>
        /// List of all backlight mode options
        /// </summary>
        public ObservableCollection<BacklightModeViewModel> BacklightModelist { get; internal set; }

        #endregion

        /// <summary>
        /// Device viewmodel
        /// </summary>
        public SC1805ViewModel DeviceViewModel => deviceViewModel;

        /// <summary>
        /// Error correction view model constructor
        /// </summary>
        public ErrorCorrectionViewModel(
                        IDialogService prismDialogService,
                        INavigationService navigationService, IEventAggregator eventAggregator)
                : base(navigationService, eventAggregator)
        {
            // Backlight mode options
            BacklightModelist = new ObservableCollection<BacklightModeViewModel>();
            // Two pickers (Error correction and Output) build the same three options; keep them in
            // step if BackLightMode gains a value.
            BacklightModelist.Add(new BacklightModeViewModel(BackLightMode.BacklightOff, "Off"));
            BacklightModelist.Add(new BacklightModeViewModel(BackLightMode.BacklightOn, "On"));
            BacklightModelist.Add(new BacklightModeViewModel(BackLightMode.BacklightDynamic, "Dynamic"));
        }

        /// <summary>
        /// Mode option list
        /// </summary>
        public BacklightModeViewModel BacklightModeSelect
        {
            // FirstOrDefault gives null when no device is set or its mode is not in the list,
            // which leaves the picker empty.
            get
            {
                // Return bassed on saved item
                return BacklightModelist.Where(x => x.BackLightMode == deviceViewModel?.BackLightMode).FirstOrDefault();
            }
            // The picker may push the same item back when it rebinds; the comparison stops that
            // from writing to the device again.
            set
            {
                // When different option
                if (value.BackLightMode != deviceViewModel.BackLightMode)
                {
                    // Update
                    deviceViewModel.BackLightMode = value.BackLightMode;
                    // The device view model does not notify this page, so the change is raised
                    // here.
                    RaisePropertyChanged(nameof(BacklightModeSelect));
                }
            }
        }

        /// <summary>
        /// Filter level
        /// </summary>
        public double FilterLevel
        {
            // With no device, 0 is shown.
            get => DeviceViewModel?.FilterLevel ?? 0;
            // With a double.Epsilon tolerance this acts almost as an exact compare; only a real
            // change marks the device value.
            set
            {
                // Update when allowed and changed
                if (DeviceViewModel != null &&
                    !NearlyEqualExtension.NearlyEqual(DeviceViewModel.FilterLevel, value, double.Epsilon))
                {
                    // Update
                    DeviceViewModel.FilterLevel = value;
                    // This notifies the slider after a change, since the device view model's
                    // events are not relayed here.
                    RaisePropertyChanged(nameof(FilterLevel));
                }
            }
        }

        /// <summary>
        /// Shows if system error correction is active 
        /// </summary>
        public string ErrorCorrectionStatus
        {
            // This is an empty string before a device arrives, so the label stays blank instead of
            // showing a stale state.
            get
            {
                // The getter is read by bindings before OnNavigatedTo, when deviceViewModel is
                // still null.
                if (deviceViewModel is null) return "";

                // The status text follows only IsSystemErrorCorrectionActive; the low and high
                // values are shown whether it is active or not.
                if (!deviceViewModel.IsSystemErrorCorrectionActive)
                {
                    // The words "inactive" and "active" are shown as they stand, not translated.
                    return "inactive";
                }
                else
                {

                    // The active state shows the same low and high lines as inactive.
                    return "active";
                }
            }

        }

        /// <summary>
        /// Shows if system error correction is low 
        /// </summary>
        public string ErrorCorrectionLow
        {
            // The low point is always shown against a fixed 4000 µA reference.
            get
            {
                // This guard is needed because bindings evaluate the getter before OnNavigatedTo
                // sets the device.
                if (deviceViewModel is null) return "";

                // For example, a stored low value of 4120 gives "4 => 4.12mA".
                return ErrorCorrectionText(4000, deviceViewModel.SystemErrorCorrectionLow);
            }

        }

        /// <summary>
        /// Shows if system error correction is high 
        /// </summary>
        public string ErrorCorrectionHigh
        {
            // The high point is shown against a fixed 20000 µA reference.
            get
            {
                // This guard is needed for the same binding order as the low value.
                if (deviceViewModel is null) return "";

                // For example, a stored high value of 19950 gives "20 => 19.95mA".
                return ErrorCorrectionText(20000, deviceViewModel.SystemErrorCorrectionHigh);
            }

        }

        /// <summary>
        /// Converts µA to mA by dividing by 1000. ToString uses the current culture, so the decimal
        /// separator follows the device locale.
        /// </summary>
        private string ErrorCorrectionText(ushort beforeMicroAmpere, ushort afterMicroAmpere)
        {
            // Dividing as a double keeps fractions: 4120 becomes 4.12, where integer division
            // would give 4.
            string before = ((double)beforeMicroAmpere / 1000).ToString();

            // The after value is converted the same way as the before value.
            string after = ((double)afterMicroAmpere / 1000).ToString();

            // The unit appears once, after the second number only.
            return before + " => " + after + "mA";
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
                RaisePropertyChanged(nameof(DeviceViewModel));
                // Each property is raised by name, and then all are raised again with an empty
                // name; the empty name alone would already cover these.
                RaisePropertyChanged(nameof(FilterLevel));
                // "UpdateInterval" is raised by string; this class has no such property, so
                // nothing bound here changes.
                RaisePropertyChanged("UpdateInterval");
                // The empty name also refreshes BacklightModeSelect and the error correction
                // texts.
                RaisePropertyChanged("");
            }
        }
    }

    /// <summary>
    /// Backlight mode option
    /// </summary>
    public class BacklightModeViewModel
    {
        /// <summary>
        /// Text for backlight mode
        /// </summary>
        readonly string text;

        /// <summary>
        /// Backlight mode
        /// </summary>
        public BackLightMode BackLightMode { get; private set; }

        /// <summary>
        /// Customized constructor
        /// </summary>
        public BacklightModeViewModel(BackLightMode mode, string text)
        {
            // This text is what the picker shows, through ToString.
            this.text = text;
            // Selection is matched on this value, not on the text.
            BackLightMode = mode;
        }

        /// <summary>
        /// To string operator overload
        /// </summary>
        public override string ToString() => text;
    }
}
