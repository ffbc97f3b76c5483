using System.IO;
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using FFImageLoading.Forms.Platform;
using MineTra.Droid.Nfc;
using MineTra.Fonts;
using MineTra.Services;
using MineTra.ViewModels;
using PdfSharp.Fonts;
using Prism.Events;
using Prism.Ioc;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace MineTra.Droid
{
    /// <summary>
    /// The activity Android starts: initialises the platform libraries, loads the app, passes the
    /// lifecycle on to the NFC and Bluetooth services and hands a file opened with the app to the
    /// import.
    /// </summary>
    public class MainActivity : FormsAppCompatActivity
    {
        const int SettingsItemId = 1;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Forms.Init(this, savedInstanceState);
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            UserDialogs.Init(this);
            CachedImageRenderer.Init(true);
            new Xamarin.CommunityToolkit.Initializer.XCTInitCaller().CallInit();
            GlobalFontSettings.FontResolver = new AndroidFileFontResolver();
            NfcService.Instance.Initialize(this);

            LoadApplication(new App(new AndroidInitializer()));
            OpenFile(Intent);
        }

        protected override void OnResume()
        {
            base.OnResume();
            NfcService.Instance.OnResume(this);
            Resolve<IBluetoothConnectionService>()?.OnResume(this);
        }

        protected override void OnPause()
        {
            NfcService.Instance.OnPause(this);
            Resolve<IBluetoothConnectionService>()?.OnPause(this);
            base.OnPause();
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            NfcService.Instance.OnNewIntent(intent);
            OpenFile(intent);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// The toolbar's settings item.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            menu.Add(0, SettingsItemId, 0, "Settings");
            return true;
        }

        /// <summary>
        /// The settings item asks the page shown to open the settings.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId != SettingsItemId)
            {
                return base.OnOptionsItemSelected(item);
            }
            Resolve<IEventAggregator>()?.GetEvent<ShowSettingRequestEvent>().Publish();
            return true;
        }

        /// <summary>
        /// A configuration file opened with the app is imported.
        /// </summary>
        void OpenFile(Intent intent)
        {
            if (intent?.Action == Intent.ActionView && intent.Data != null)
            {
                using (Stream stream = ContentResolver.OpenInputStream(intent.Data))
                using (var memory = new MemoryStream())
                {
                    stream.CopyTo(memory);
                    ExportService.ExternalFileContent = memory.ToArray();
                }
                // The export service imports the content; resolving it builds it if nothing has yet.
                Resolve<IExportService>();
            }
        }

        static T Resolve<T>() where T : class
        {
            return (Xamarin.Forms.Application.Current as App)?.Container.Resolve<T>();
        }
    }
}
