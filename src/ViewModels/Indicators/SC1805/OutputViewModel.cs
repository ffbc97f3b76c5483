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
    /// SC1805 - Output view model
    /// </summary>
    public class OutputViewModel : BaseNavigationViewModel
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
        /// Output view model constructor
        /// </summary>
        public OutputViewModel(
                        IDialogService prismDialogService,
                        INavigationService navigationService, IEventAggregator eventAggregator)
                : base(navigationService, eventAggregator)
        {
            // The title reads "Display", while the navigation key is the output view.
            Title = "Display";

            // Backlight mode options
            BacklightModelist = new ObservableCollection<BacklightModeViewModel>();
            // Three options match BackLightMode; the selection lookup returns null for any other
            // value.
            BacklightModelist.Add(new BacklightModeViewModel(BackLightMode.BacklightOff, "Off"));
            // The order here is the order shown in the picker.
            BacklightModelist.Add(new BacklightModeViewModel(BackLightMode.BacklightOn, "On"));
            // Error correction uses the same list, so keep both lists in step.
            BacklightModelist.Add(new BacklightModeViewModel(BackLightMode.BacklightDynamic, "Dynamic"));
        }

        /// <summary>
        /// Mode option list
        /// </summary>
        public BacklightModeViewModel BacklightModeSelect
        {
            // This is null when no device is set or the mode is unlisted.
            get
            {
                // Return bassed on saved item
                return BacklightModelist.Where(x => x.BackLightMode == deviceViewModel?.BackLightMode).FirstOrDefault();
            }
            // A null value from the picker would throw here; the picker is expected to push only
            // list items.
            set
            {
                // When different option
                if (value.BackLightMode != deviceViewModel.BackLightMode)
                {
                    // Update
                    deviceViewModel.BackLightMode = value.BackLightMode;
                    // This is raised by hand because device-side changes are not relayed.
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
            // An unchanged value is ignored so the slider does not loop on rebind.
            set
            {
                // Update when allowed and changed
                if (DeviceViewModel != null && 
                    !NearlyEqualExtension.NearlyEqual(DeviceViewModel.FilterLevel, value, double.Epsilon))
                {
                    // Update
                    DeviceViewModel.FilterLevel = value;
                    // The new value is raised back to the slider.
                    RaisePropertyChanged(nameof(FilterLevel));
                }
            }
        }

        /// <summary>
        /// Update interval
        /// </summary>
        public string UpdateInterval
        {
            // With no device, an empty string is shown, so the entry is never null.
            get => DeviceViewModel?.UpdateInterval ?? "";
            // Unlike FilterLevel, every assignment is written through, even an equal one.
            set
            {
                // Update when allowed
                if (DeviceViewModel != null)
                {
                    // Update
                    DeviceViewModel.UpdateInterval = value;
                    // The new value is raised after each write.
                    RaisePropertyChanged(nameof(UpdateInterval));
                }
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
                RaisePropertyChanged(nameof(DeviceViewModel));
                // These named raises are covered again by the empty-name raise that follows.
                RaisePropertyChanged(nameof(FilterLevel));
                // This is named for the same reason as FilterLevel.
                RaisePropertyChanged(nameof(UpdateInterval));
                // The empty name refreshes the rest, including BacklightModeSelect.
                RaisePropertyChanged("");
            }
        }
    }
}
