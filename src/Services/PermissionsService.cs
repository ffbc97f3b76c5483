/*
 * Makes sure the location-when-in-use permission needed for Bluetooth scanning is granted,
 * explaining it before asking and telling the user where to turn it on if refused.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MineTra.Services
{
    public class PermissionsService : IPermissionsService
    {
        private IDialogService m_DialogService;

        public PermissionsService(IDialogService dialogService)
        {
            m_DialogService = dialogService;
        }

        /// <summary>
        /// Checks first, and only when the permission is not granted shows the explanation and then
        /// the system request. The result is true only if the check or the request ended as
        /// Granted.
        /// </summary>
        public async Task<bool> EnsureBlePermissionsAsync()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
            if (status != PermissionStatus.Granted)
            {
                await m_DialogService.AlertAsync("Location rights are needed to scan for Bluetooth devices!", "Permission");
                status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();

                if (status != PermissionStatus.Granted)
                {
                    // Shown only after the request was refused; the method still returns false.
                    await m_DialogService.AlertAsync("Location rights can be added via Android Settings!\nUntil then you will not be able to use Bluetooth!");
                }
            }

            return status == PermissionStatus.Granted;
        }
    }
}
