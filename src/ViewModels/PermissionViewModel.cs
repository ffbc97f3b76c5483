/*
 * Drives a permissions screen with a Bluetooth toggle, plus a location toggle where the permission
 * service says Bluetooth needs location. Each time the page is entered it reads the current
 * statuses into the toggles, then attaches change handlers. Turning a toggle on requests that
 * permission; if it is not granted, the toggle is reset and an alert explains why. Each handler
 * stores the toggle's final state in settings. Done checks both statuses, asks for confirmation
 * when either is unmet, then goes back or to DoneURI and marks the permission step done. Leaving
 * by Back without Done shows a warning, and every exit checks the Bluetooth adapter.
 */
using MineTra.Services;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace MineTra.ViewModels
{
    public class PermissionViewModel : BaseNavigationViewModel
    {
        /// <summary>
        /// Used when navigation supplies no "DoneURI" parameter.
        /// </summary>
        private readonly string DefaultDoneURI = "/NavigationPage/MainView";

        private INewPermissionsService PermissionsService;
        private IDialogService DialogService;
        private ISettingsService SettingsService;
        private IBluetoothConnectionService BluetoothConnectionService;

        public ObservableCollection<PermissionItemViewModel> Permissions { get; internal set; }
       
        private PermissionItemViewModel BluetoothPermission;
        private PermissionItemViewModel LocationPermission;

        public DelegateCommand DoneCommand { get; internal set; }

        /// <summary>
        /// Either a navigation path or "BACK" in any letter case, which means go back instead.
        /// </summary>
        private string DoneURI;
        /// <summary>
        /// Set by Done before it navigates, so the OnNavigatedFrom triggered by that navigation
        /// skips its warning.
        /// </summary>
        private bool m_IsDone;

        public PermissionViewModel(INavigationService navigationService,
            IEventAggregator eventAggregator,
            INewPermissionsService permissionsService,
            IDialogService dialogService,
            ISettingsService settingsService,
            IBluetoothConnectionService bluetoothConnectionService) : base(navigationService, eventAggregator)
        {
            PermissionsService = permissionsService;
            DialogService = dialogService;
            SettingsService = settingsService;
            BluetoothConnectionService = bluetoothConnectionService;

            BluetoothPermission = new BluetoothPermissionViewModel("Bluetooth permission is required to communicate with bluetooth modem", false);
            LocationPermission = new LocationPermissionViewModel("Location permission is required to scan for bluetooth modem", false);

            Permissions = new ObservableCollection<PermissionItemViewModel>();
            // Bluetooth always comes first; the location item is listed only when the service
            // reports that Bluetooth needs location.
            if (permissionsService.IsLocationRequiredForBluetooth)
            {
                Permissions.Add(BluetoothPermission);
                Permissions.Add(LocationPermission);
            }
            else
            {
                Permissions.Add(BluetoothPermission);
            }

            DoneCommand = new DelegateCommand(() => Done());
        }

        protected override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // A missing parameter leaves null in DoneURI, which the next line replaces with the
            // default.
            parameters.TryGetValue<string>("DoneURI", out DoneURI);
            DoneURI = DoneURI ?? DefaultDoneURI;

            // The handlers stay detached while State is loaded from the current statuses and are
            // reattached at the end, so these assignments have no handler to run.
            BluetoothPermission.OnChanged = null;
            LocationPermission.OnChanged = null;

            var blePermission = await PermissionsService.CheckBlePermissionStatusAsync();
            var locationPermission = await PermissionsService.CheckLocationPermissionStatusAsync();
            // Disabled counts as satisfied here, the same rule that IsPermissionValid applies.
            BluetoothPermission.State = blePermission == PermissionStatus.Granted || blePermission == PermissionStatus.Disabled;

            LocationPermission.State = locationPermission == PermissionStatus.Granted || locationPermission == PermissionStatus.Disabled;

            BluetoothPermission.OnChanged = new DelegateCommand<object>(onBlePermissionChange);
            LocationPermission.OnChanged = new DelegateCommand<object>(onLocationPermissionChange);
        }

        protected override async void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);

            // Only warns when leaving by going back without Done; leaving through Done, forward or
            // back, has already asked the user.
            if (parameters.GetNavigationMode() == NavigationMode.Back && !m_IsDone)
            {
                if (!(await IsPermissionValid()))
                    await DialogService.AlertAsync("Bluetooth modem will not work without correct permissions.", "Permission", null);
            }
            // Runs on every navigation away, after any warning.
            await BluetoothConnectionService.CheckBluetoothAdapter();

        }

        /// <summary>
        /// state is the toggle's new value; turning it off requests nothing and simply stores
        /// false.
        /// </summary>
        private async void onBlePermissionChange(object state)
        {
            if((bool)state)
            {
                PermissionStatus result = await PermissionsService.RequestBlePermissionAsync();
                switch (result)
                {
                    // Unknown is reported as a timeout and Disabled with a settings message;
                    // either one resets the toggle.
                    case PermissionStatus.Unknown:
                        await DialogService.AlertAsync(BluetoothPermission.TimeoutMessage, "Settings", null);
                        BluetoothPermission.State = false;
                        break;
                    case PermissionStatus.Disabled:
                        await DialogService.AlertAsync(BluetoothPermission.DisabledMessage, "Settings", null);
                        BluetoothPermission.State = false;
                        break;
                    case PermissionStatus.Granted:
                        break;
                    default:
                        // Any other status, such as a refusal, resets the toggle; the denied alert
                        // appears only when the service marks the Bluetooth permission as a system
                        // permission.
                        if (PermissionsService.IsSystemBlePermission)
                            await DialogService.AlertAsync(BluetoothPermission.DeniedMessage, "Permission", null);
                        BluetoothPermission.State = false;
                        break;
                }
            }
            // Stores the final state, so a failed request is saved as false.
            SettingsService.BlePermissionGranted = BluetoothPermission.State;
        }

        private async void onLocationPermissionChange( object state)
        {
            if ((bool)state)
            {
                // With location services off, no request is made; the user is pointed to settings
                // and the toggle is reset.
                if (PermissionsService.IsLocationEnabled())
                {
                    PermissionStatus result = await PermissionsService.RequestLocationPermissionAsync();
                    switch (result)
                    {
                        case PermissionStatus.Unknown:
                            LocationPermission.State = false;
                            await DialogService.AlertAsync(LocationPermission.TimeoutMessage, "Permission", null);
                            break;
                        case PermissionStatus.Granted:
                            break;
                        default:
                            LocationPermission.State = false;
                            await DialogService.AlertAsync(LocationPermission.DeniedMessage, "Permission", null);
                            break;
                    }
                }
                else
                {
                    await DialogService.AlertAsync(LocationPermission.DisabledMessage, "Settings", null);
                    LocationPermission.State = false;
                }
            }
            SettingsService.LocationPermissionGranted = LocationPermission.State;
        }

        /// <summary>
        /// Valid only when both statuses are Granted or Disabled; location Denied with Bluetooth
        /// Granted gives false. Location is checked even when its toggle isn't listed.
        /// </summary>
        private async Task<bool> IsPermissionValid()
        {
            var location = await PermissionsService.CheckLocationPermissionStatusAsync();
            var ble = await PermissionsService.CheckBlePermissionStatusAsync();
            if ((location != PermissionStatus.Granted && location != PermissionStatus.Disabled) || (ble != PermissionStatus.Granted && ble != PermissionStatus.Disabled))
                return false;
            return true;
        }

        async void Done()
        {
            bool continueOperation;
            // Unmet permissions still let the user continue after confirming; declining keeps the
            // page open.
            if (!(await IsPermissionValid()))
            {
                continueOperation = await DialogService.ConfirmAsync("Bluetooth modem will not work without correct permissions. Continue?", "Permission", null);
            }
            else
            {
                continueOperation = true;
            }
            if (continueOperation)
            {
                m_IsDone = true;
                // ToUpper makes "back" and "Back" match as well.
                if (DoneURI.ToUpper() == "BACK")
                {
                    await GoBackAsync();
                }
                else
                {
                    await NavigateAsync(DoneURI);
                }
                // Recorded only after navigation finishes, and only when the user chose to
                // continue.
                SettingsService.IsPermissionDone = true;
            }

        }
    }
}
