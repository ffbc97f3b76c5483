using System.Threading.Tasks;
using Xamarin.Essentials;

namespace MineTra.Services
{
    /// <summary>
    /// Bluetooth and location permissions as the platform's Android version needs them.
    /// </summary>
    public interface INewPermissionsService
    {
        /// <summary>
        /// True when the system shows its own Bluetooth permission prompt.
        /// </summary>
        bool IsSystemBlePermission { get; }

        /// <summary>
        /// True when Bluetooth scanning needs the location permission.
        /// </summary>
        bool IsLocationRequiredForBluetooth { get; }

        bool IsLocationEnabled();

        Task<PermissionStatus> CheckBlePermissionStatusAsync();

        Task<PermissionStatus> RequestBlePermissionAsync();

        Task<PermissionStatus> CheckLocationPermissionStatusAsync();

        Task<PermissionStatus> RequestLocationPermissionAsync();
    }
}
