using MineTra.Devices.Utilities;
using MineTra.Droid.Nfc;
using MineTra.Services;
using MineTra.ViewModels;
using MineTra.ViewModels.Dialogs;
using MineTra.Views;
using MineTra.Views.Dialogs;
using Prism;
using Prism.Ioc;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]

namespace MineTra
{
    /// <summary>
    /// The application: registers the services, pages and dialogs, loads the app info and the
    /// device metadata, then shows the licence agreement, the permission page or the main page.
    /// </summary>
    public partial class App : PrismApplication
    {
        /// <summary>
        /// The platform initializer registers the platform's own services (the permission service)
        /// before RegisterTypes runs.
        /// </summary>
        public App(IPlatformInitializer initializer) : base(initializer)
        {
        }

        /// <summary>
        /// The app info is loaded first: the metadata service filters by its Id, and the Bluetooth
        /// service reads its GATT service id when it is first resolved.
        /// </summary>
        protected override async void OnInitialized()
        {
            InitializeComponent();

            await Container.Resolve<IAppInfoService>().LoadAsync();
            await Container.Resolve<IDeviceMetadataService>().LoadAsync();

            var settingsService = Container.Resolve<ISettingsService>();
            if (!settingsService.IsLicenseAccepted)
            {
                await NavigationService.NavigateAsync("/NavigationPage/EulaView");
            }
            else
            {
                await NavigationService.NavigateAsync(GetStartUri(settingsService));
            }
        }

        /// <summary>
        /// Where the app goes on once the licence is accepted: the permission page until the user
        /// has finished it once, then the main page.
        /// </summary>
        public static string GetStartUri(ISettingsService settingsService)
        {
            return settingsService.IsPermissionDone ? "/NavigationPage/MainView" : "/NavigationPage/PermissionView";
        }

        /// <summary>
        /// Services that keep state (settings, projects, metadata, app info, connections, export)
        /// are singletons, and so are the stateless ones, which need only one instance.
        /// </summary>
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<IAppInfoService, AppInfoService>();
            containerRegistry.RegisterSingleton<ISettingsService, SettingsService>();
            containerRegistry.RegisterSingleton<IDeviceMetadataService, DeviceMetadataService>();
            containerRegistry.RegisterSingleton<IProjectService, ProjectService>();
            containerRegistry.RegisterSingleton<IExportService, ExportService>();
            containerRegistry.RegisterSingleton<IDialogService, DialogService>();
            containerRegistry.RegisterSingleton<IBrowserService, BrowserService>();
            containerRegistry.RegisterSingleton<IPermissionsService, PermissionsService>();
            containerRegistry.RegisterSingleton<IAppControlService, AppControlService>();
            containerRegistry.RegisterSingleton<IBluetoothConnectionService, BluetoothConnectionService>();
            containerRegistry.RegisterInstance<INfcConnectionService>(NfcService.Instance);
            containerRegistry.RegisterSingleton<IConnectionServiceProvider, ConnectionServiceProvider>();
            containerRegistry.RegisterSingleton<DeviceFactory, DeviceFactory>();

            containerRegistry.RegisterForNavigation<NavigationPage>();
            containerRegistry.RegisterForNavigation<LoadingView>();
            containerRegistry.RegisterForNavigation<EulaView, EulaViewModel>();
            containerRegistry.RegisterForNavigation<PermissionView, PermissionViewModel>();
            containerRegistry.RegisterForNavigation<MainView, MainViewModel>();
            containerRegistry.RegisterForNavigation<SettingsView, SettingsViewModel>();
            containerRegistry.RegisterForNavigation<LicensesView, LicensesViewModel>();
            containerRegistry.RegisterForNavigation<ShowLicenseView, ShowLicenseViewModel>();
            containerRegistry.RegisterForNavigation<ProjectsView, ProjectsViewModel>();
            containerRegistry.RegisterForNavigation<SelectTransmitterView, SelectTransmitterViewModel>();
            containerRegistry.RegisterDevicesForNavigation();

            containerRegistry.RegisterDialog<HexInputView, HexInputViewModel>();
            containerRegistry.RegisterDialog<SelectSensorTypeView, SelectSensorTypeViewModel>();
            containerRegistry.RegisterDialog<MonitoringHelpView, MonitoringHelpViewModel>();
            containerRegistry.RegisterDialog<MonitoringSettingsView, MonitoringSettingsViewModel>();
            containerRegistry.RegisterDialog<MonitoringSimulationView, MonitoringSimulationViewModel>();
            containerRegistry.RegisterDialog<PickTransmitterView, PickTransmitterModel>();
        }
    }
}
