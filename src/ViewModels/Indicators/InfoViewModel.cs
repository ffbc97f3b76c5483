using System;
using System.Windows.Input;
using MineTra.Services;
using Prism.Commands;
using Prism.Common;
using Prism.Events;
using Prism.Navigation;

namespace MineTra.ViewModels.Indicators
{
    /// <summary>
    /// Shows device identity and diagnostics taken from the DeviceViewModel passed in on
    /// navigation, and offers export, reset, password change and the product page.
    /// </summary>
    public class InfoViewModel : BaseNavigationViewModel
    {
        /// <summary>
        /// Interface to device info
        /// </summary>
        MineTra.Devices.Abstractions.IDeviceInfoViewModel info;

        /// <summary>
        /// Interface to device information
        /// </summary>
        MineTra.Devices.IDevice device;

        #region Devices information

        /// <summary>
        /// Name / Serial number
        /// </summary>
        public string NameSerialNumber => info?.Name + " / " + info?.SerialNumber;

        /// <summary>
        /// Hardware Firmware version
        /// </summary>
        public string HardwareFirmwareVersion => info?.HardwareVersion + " / " + info?.FirmwareVersion;

        /// <summary>
        /// Configuration date / counter
        /// </summary>
        public string ConfigurationDateCounter => info?.ConfigurationDate + " / " + info?.ConfigurationCounter;

        /// <summary>
        /// Purchase order no.
        /// </summary>
        public string PoNumber => info?.PoNumber;

        /// <summary>
        /// True when operation hours is suported - hide UI when false
        /// </summary>
        public bool IsOperationHoursSupported => info?.IsOperationHoursSupported ?? false;

        /// <summary>
        /// Operational hours
        /// </summary>
        public string OperationalHours => info?.OperationalHours;

        /// <summary>
        /// True when ambient temperature is suported - hide UI when false
        /// </summary>
        public bool IsAmbientTemperatureSupported => info?.IsAmbientTemperatureSupported ?? false;

        /// <summary>
        /// Ambient temperature 
        /// </summary>
        public string AmbientTemperature => info?.AmbientTemperature;

        /// <summary>
        /// True when supply voltage is suported - hide UI when false
        /// </summary>
        public bool IsSupplyVoltageSupported => info?.IsSupplyVoltageSupported ?? false;

        /// <summary>
        /// Supply voltage
        /// </summary>
        public string SupplyVoltage => info?.SupplyVoltage;

        /// <summary>
        /// Is reset to default suported?
        /// </summary>
        public bool IsResetToDefaultSupported => info?.IsResetToDefaultSupported ?? false;

        /// <summary>
        /// Is change password suported?
        /// </summary>
        public bool IsChangePasswordSupported => info?.IsChangePasswordSupported ?? false;

        /// <summary>
        /// Indicates if the configuration of the device is valid
        /// </summary>
        public bool IsConfigurationValid => info?.IsConfigurationValid ?? false;

        /// <summary>
        /// Command initilize device
        /// </summary>
        public ICommand ResetToDefaultCommand { get; private set; }

        /// <summary>
        /// Command called when browsing to product page
        /// </summary>
        public ICommand BrowseToProductPageCommand { get; private set; }

        /// <summary>
        /// Command called when export configuration
        /// </summary>
        public ICommand ExportConfigCommand { get; private set; }

        /// <summary>
        /// Command called when export configuration as PDF
        /// </summary>
        public ICommand ExportPdfConfigCommand { get; private set; }

        /// <summary>
        /// Command called when change password
        /// </summary>
        public ICommand ChangePasswordCommand { get; private set; }

        /// <summary>
        /// Browser service
        /// </summary>
        IBrowserService m_BrowserService;

        /// <summary>
        /// Export service
        /// </summary>
        IExportService m_ExportService;

        #endregion

        /// <summary>
        /// SC1805 - Info view model constructor
        /// </summary>
        public InfoViewModel (IBrowserService browserService,
                                IExportService exportService,
                                INavigationService navigationService, 
                                IEventAggregator eventAggregator) : base(navigationService, eventAggregator)
        {
            // Depedency injection
            m_BrowserService = browserService;
            // Export and browsing use the device field, which is null until OnNavigatedTo has run
            // with a New navigation.
            m_ExportService = exportService;

            // Title
            Title = "Indicator information";

            // Commands
            ResetToDefaultCommand = new DelegateCommand(() => ResetToDefault());
            // Both reset and password change hand off to ConnectView through an Action query
            // value, like a configuration write.
            ChangePasswordCommand = new DelegateCommand(() => ChangePassword());
            // Both exports pass the IDevice, not the view model, so they export the device object
            // that the view model wraps.
            ExportConfigCommand = new DelegateCommand(() => ExportConfig());
            // This uses the same device as ExportConfig; only the output format differs.
            ExportPdfConfigCommand = new DelegateCommand(() => ExportPdfConfig());
            // BrowseToProductPage dereferences both device and info, so it needs the view model to
            // have been received first.
            BrowseToProductPageCommand = new DelegateCommand(() => BrowseToProductPage());
        }

        /// <summary>
        /// Command called when initilizing
        /// </summary>
        async void ResetToDefault()
        {
            // Navigate to connection page
            await NavigateAsync("ConnectView?Action=ResetToDefault");
        }

        /// <summary>
        /// Command called when change password
        /// </summary>
        async void ChangePassword()
        {
            // Navigate to connection page
            await NavigateAsync("ConnectView?Action=ChangePassword");
        }

        /// <summary>
        /// Command called when export configuration
        /// </summary>
        async void ExportConfig()
        {
            // Export to file
            await m_ExportService.ExportAsync(device);
        }

        /// <summary>
        /// Command called when export configuration as PDF
        /// </summary>
        async void ExportPdfConfig()
        {
            // Export to file
            await m_ExportService.ExportAsPdfAsync(device);
        }

        /// <summary>
        /// Browse to product page
        /// </summary>
        async void BrowseToProductPage ()
        {
            // Open product web-page
            await m_BrowserService.OpenProductPageAsync(device.Metadata, info.ProductID);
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
                info = ((MineTra.Devices.Abstractions.IDeviceInfoViewModel)parameters["DeviceViewModel"]);

                // Set device
                device = ((MineTra.ViewModels.Devices.IDeviceViewModel)parameters["DeviceViewModel"]).Device;

                // Update UI
                RaisePropertyChanged("");
            }
        }
    }
}
