/*
 * Reports and requests the permissions Bluetooth LE needs, choosing by Android version. From API
 * 31 on, it uses the runtime scan and connect permissions and skips location. Below that, it
 * relies on a stored settings flag plus the adapter's on state, and on location permission with
 * location services switched on.
 */
using System;
using System.Threading.Tasks;
using Android.Bluetooth;
using Android.Content;
using Android.Content.PM;
using Android.Locations;
using Android.OS;
using MineTra.Services;
using Java.Lang;
using Plugin.BLE.Abstractions.Extensions;
using Xamarin.Essentials;

namespace MineTra.Droid.Services
{
    public class NewPermissionService : INewPermissionsService
    {
        private ISettingsService SettingsService;
        public bool IsSystemBlePermission => false;
        /// <summary>
        /// SdkInt above 30 means API 31, Android 12, or later.
        /// </summary>
        private bool IsMinimumAndroid12 => (int)Build.VERSION.SdkInt > 30;
        public bool IsLocationRequiredForBluetooth => !IsMinimumAndroid12;

        public NewPermissionService(ISettingsService settingsService)
        {
            SettingsService = settingsService;
        }

        /// <summary>
        /// On Android 12 and later this reports true without asking the adapter. Earlier, any
        /// exception, such as a null default adapter, counts as off.
        /// </summary>
        bool IsBluetoothEnabled()
        {
            if (IsMinimumAndroid12)
                return true;

            try
            {
                return BluetoothAdapter.DefaultAdapter.IsEnabled;
            }
            catch
            {
                return false;
            }
        }

        public bool IsLocationEnabled()
        {
            try
            {
                // NoSuchMethodError means the IsLocationEnabled call is unavailable at this
                // platform level, so location is assumed on.
                var locationManager = (LocationManager)Platform.AppContext.GetSystemService(Context.LocationService);
                return locationManager.IsLocationEnabled;
            }
            catch (NoSuchMethodError)
            {
                return true;
            }
        }

        public async Task<PermissionStatus> CheckBlePermissionStatusAsync()
        {
            if (IsMinimumAndroid12)
                return await Permissions.CheckStatusAsync<BLEPermissionAndroid12>();

            // Below Android 12 the grant comes from the stored flag. For example, flag true with
            // the adapter off gives Disabled, and flag false gives Denied whatever the adapter
            // state.
            PermissionStatus status = SettingsService.BlePermissionGranted ? PermissionStatus.Granted : PermissionStatus.Denied;
            
            if (status == PermissionStatus.Granted && !IsBluetoothEnabled())
                status = PermissionStatus.Disabled;

            return status;
        }

        public async Task<PermissionStatus> RequestBlePermissionAsync()
        {
            if (IsMinimumAndroid12)
                return await Permissions.RequestAsync<BLEPermissionAndroid12>();

            // Below Android 12 the user is not asked; only the adapter state picks Granted or
            // Disabled, and the stored flag is neither read nor set.
            return IsBluetoothEnabled() ? PermissionStatus.Granted : PermissionStatus.Disabled;
        }

        public async Task<PermissionStatus> CheckLocationPermissionStatusAsync()
        {
            // Location permission matters only below Android 12; a granted permission with
            // location services off is reported as Disabled.
            if (IsLocationRequiredForBluetooth)
            {
                var status =  await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
                if (status == PermissionStatus.Granted && !IsLocationEnabled())
                    status = PermissionStatus.Disabled;

                return status;
            }
            return PermissionStatus.Granted;

            
        }

        public Task<PermissionStatus> RequestLocationPermissionAsync()
        {
            if (IsLocationRequiredForBluetooth)
            {
                return Permissions.RequestAsync<Permissions.LocationWhenInUse>();
            }
            // Location is not needed on Android 12 and later, so Granted is returned without
            // asking.
            return Task.FromResult(PermissionStatus.Granted);
        }
    }
}
