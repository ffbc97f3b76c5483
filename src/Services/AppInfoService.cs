/*
 * Loads app-wide settings such as the name, web links, contact details and the Bluetooth service
 * UUID from the packaged appinfo.json into properties with private setters. It also exposes the
 * app version, a device description and the bundled license files. LoadAsync must run before the
 * settings are read, because until then they are null. The Bluetooth connection service reads
 * BleGattServiceId in its constructor.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MineTra.Utilities;
using MineTra.Utils;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace MineTra.Services
{
    public class AppInfoService : IAppInfoService
    {
        public string AppVersion => Xamarin.Essentials.AppInfo.VersionString;
        public string DeviceInfo => GetDeviceInfo();

        public string AppName { get; private set; }
        public string Id { get; private set; }
        public string HomePageUrl { get; private set; }
        public string PrivacyPolicyUrl { get; private set; }
        public string ImprintUrl { get; private set; }
        public string ContactEmail { get; private set; }
        public string ContactPhone { get; private set; }
        public string ContactPhoneShort { get; private set; }
        public string ContactUrl { get; private set; }
        public string SupportEmail => "";
        public string BleGattServiceId { get; private set; }

        /// <summary>
        /// Returns true whenever it completes; there is no catch, so a file read or JSON error
        /// propagates to the caller. If the JSON deserializes to null, every setting becomes null
        /// except AppName, which falls back to "AppName".
        /// </summary>
        public async Task<bool> LoadAsync()
        {
            var json = await AppPackageFileHelper.ReadFileAsync("appinfo.json");
            var appInfo = JsonConvert.DeserializeObject<AppInfo>(json);
            AppName = appInfo?.AppName ?? "AppName";
            Id = appInfo?.Id;
            HomePageUrl = appInfo?.HomePageUrl;
            PrivacyPolicyUrl = appInfo?.PrivacyPolicyUrl;
            ImprintUrl = appInfo?.ImprintUrl;
            ContactEmail = appInfo?.ContactEmail;
            ContactPhone = appInfo?.ContactPhone;
            ContactPhoneShort = appInfo?.ContactPhoneShort;
            ContactUrl = appInfo?.ContactUrl;
            BleGattServiceId = appInfo?.BleGattServiceId;
            return true;
        }

        /// <summary>
        /// Joins the three values as "manufacturer model: OS version"; for example, Maker, X1 and
        /// 12 give "Maker X1: OS 12".
        /// </summary>
        private string GetDeviceInfo()
        {
            var manufacturer = Xamarin.Essentials.DeviceInfo.Manufacturer;
            var model = Xamarin.Essentials.DeviceInfo.Model;
            var version = Xamarin.Essentials.DeviceInfo.Version;
            return $"{manufacturer} {model}: OS {version}";
        }

        public async Task<string[]> GetLicensesAsync()
        {
            var files = await Assets.GetFilesAsync("Licenses", "txt");
            // Strips folder and extension, so an entry ending in Foo.txt is returned as Foo, the
            // form ReadLicenseAsync expects.
            return files.Select(x => System.IO.Path.GetFileNameWithoutExtension(x)).ToArray();
        }

        public Task<string> ReadLicenseAsync(string name)
        {
            // Rebuilds the asset path from a bare name; for example, Foo becomes Licenses/Foo.txt.
            return Assets.ReadFile(System.IO.Path.Combine("Licenses", name + ".txt"));
        }

        /// <summary>
        /// Used to save content of file "appinfo.json".
        /// </summary>
        private class AppInfo
        {
            /// <summary>
            /// Newtonsoft matches these names to JSON keys without regard to case; a missing key
            /// leaves the property null.
            /// </summary>
            public string Id { get; set; }
            public string AppName { get; set; }
            public string HomePageUrl { get; set; }
            public string ImprintUrl { get; set; }
            public string PrivacyPolicyUrl { get; set; }
            public string ContactUrl { get; set; }
            public string ContactPhone { get; set; }
            public string ContactPhoneShort { get; set; }
            public string ContactEmail { get; set; }
            public string BleGattServiceId { get; set; }
        }
    }
}
