// Stand-in for Mono.Android: Android.Content.Context, the app's access to the phone's system.
using System.IO;
using Android.App;
using Android.Bluetooth;
using Android.Content.PM;
using Android.Content.Res;
using Android.Locations;

namespace Android.Content
{
    /// <summary>
    /// The app's storage, assets, resources, packages, system services, permissions and the start
    /// of other activities.
    /// </summary>
    public abstract class Context
    {
        /// <summary>
        /// Name of the location service (LocationManager).
        /// </summary>
        public const string LocationService = "location";

        /// <summary>
        /// Name of the Bluetooth service (BluetoothManager).
        /// </summary>
        public const string BluetoothService = "bluetooth";

        /// <summary>
        /// Name of the input method service (InputMethodManager).
        /// </summary>
        public const string InputMethodService = "input_method";

        private static readonly AssetManager s_Assets = new AssetManager(Path.Combine(System.AppContext.BaseDirectory, "Assets"));

        /// <summary>
        /// The app's private files folder in the phone's storage.
        /// </summary>
        public Java.IO.File FilesDir => StorageFolder("files");

        /// <summary>
        /// The app's cache folder in the phone's storage.
        /// </summary>
        public Java.IO.File CacheDir => StorageFolder("cache");

        /// <summary>
        /// The assets shipped with the app.
        /// </summary>
        public AssetManager Assets => s_Assets;

        /// <summary>
        /// The resources of the app, with the screen's metrics.
        /// </summary>
        public Resources Resources { get; } = new Resources();

        /// <summary>
        /// Opens the content behind an address.
        /// </summary>
        public ContentResolver ContentResolver { get; } = new ContentResolver();

        /// <summary>
        /// The phone's package manager.
        /// </summary>
        public PackageManager PackageManager { get; } = new PackageManager();

        /// <summary>
        /// The app's package name.
        /// </summary>
        public string PackageName => PhoneSystem.PackageName ?? PhoneSystem.CurrentActivity?.GetType().Assembly.GetName().Name.ToLowerInvariant();

        /// <summary>
        /// The system service of that name, or null when the phone has none.
        /// </summary>
        public object GetSystemService(string name)
        {
            switch (name)
            {
                case LocationService:
                    return new LocationManager();
                case BluetoothService:
                    return PackageManager.HasSystemFeature(PackageManager.FeatureBluetooth) ? new BluetoothManager() : null;
                case InputMethodService:
                    return new Views.InputMethods.InputMethodManager();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Hands the intent to the phone, which opens what it names outside the app.
        /// </summary>
        public virtual void StartActivity(Intent intent)
        {
            PhoneSystem.StartExternalActivity(intent);
        }

        /// <summary>
        /// Whether the app holds the permission.
        /// </summary>
        public Permission CheckSelfPermission(string permission)
        {
            lock (PhoneSystem.GrantedPermissions)
            {
                return PhoneSystem.GrantedPermissions.Contains(permission) ? Permission.Granted : Permission.Denied;
            }
        }

        private static Java.IO.File StorageFolder(string name)
        {
            var folder = new Java.IO.File(Path.Combine(PhoneSystem.DataDirectory, name));
            folder.Mkdirs();
            return folder;
        }
    }
}
