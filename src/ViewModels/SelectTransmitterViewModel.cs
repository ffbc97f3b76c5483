/*
 * Lists the creatable transmitter types and starts a new project for the one the user picks. The
 * list is rebuilt from the metadata service on every arrival and dropped on leaving. Selecting an
 * entry creates the device view model through the factory and wraps it in a project. It warns when
 * the device can only be reached over NFC that the phone lacks, then navigates to that device's
 * configuration page with the project as parameter.
 */
using MineTra.Devices.Utilities;
using MineTra.Services;
using MineTra.Transmitters;
using MineTra.Utilities;
using MineTra.ViewModels.Devices;
using Plugin.BLE;
using Plugin.BLE.Abstractions.Contracts;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using System;
using System.Linq;

namespace MineTra.ViewModels
{
    public class SelectTransmitterViewModel : BaseNavigationViewModel
    {
        private readonly IDeviceMetadataService m_DeviceMetadataService;
        private readonly IDialogService m_DialogService;
        private readonly DeviceFactory m_DeviceFactory;
        private readonly IConnectionServiceProvider m_ConnectionServiceProvider;
        private TransmitterMetadataViewModel[] m_Transmitters;

        public DelegateCommand<TransmitterMetadataViewModel> TransmitterSelectedCommand { get; private set; }

        public TransmitterMetadataViewModel[] Transmitters
        {
            get => m_Transmitters;
            private set => SetProperty(ref m_Transmitters, value);
        }

        public SelectTransmitterViewModel(IDeviceMetadataService deviceMetadataService,
            INavigationService navigationService,
            IEventAggregator eventAggregator,
            IPermissionsService permissionService, 
            IDialogService dialogService,
            DeviceFactory deviceFactory,
            IConnectionServiceProvider connectionServiceProvider) : base(navigationService, eventAggregator)
        {
            m_DeviceMetadataService = deviceMetadataService;
            m_DialogService = dialogService;
            m_DeviceFactory = deviceFactory;
            m_ConnectionServiceProvider = connectionServiceProvider;
            TransmitterSelectedCommand = new DelegateCommand<TransmitterMetadataViewModel>(SelectTransmitter);

            Title = "Select Transmitter";
        }

        private async void SelectTransmitter(TransmitterMetadataViewModel transmitterMetadata)
        {
            // The project wraps the new device view model, and its constructor clears the device's
            // dirty flag.
            var deviceVM = m_DeviceFactory.Create(transmitterMetadata.TransmitterMetadata);
            var projectVM = new ProjectViewModel(deviceVM);

            //before leaving current page, check if only loaded demo or if nfc is available
            try
            {
                // A missing provider or NFC service counts as no NFC on the phone.
                bool? phoneNfc = (m_ConnectionServiceProvider?.NfcConnectionService?.IsNfcSupported);
                bool phoneHasNfc = phoneNfc ?? false;  // Use null-coalescing operator to provide a default value
                var deviceHasBluetooth = deviceVM.Device.IsBluetoothConnectionSupported;
                var deviceHasNfc = deviceVM.Device.IsNfcConnectionSupported;
                // Warns only for a device without Bluetooth that supports NFC, on a phone without
                // NFC; a device offering neither connection gets no warning.
                if (!deviceHasBluetooth && (deviceHasNfc && !phoneHasNfc))
                {
                    await m_DialogService.AlertAsync("No NFC available on phone, only demo.", "Warning");
                }
            }
            catch (Exception)
            {
            }
            // Any exception from the check is swallowed above, so navigation still happens; the
            // alert, when shown, is awaited before leaving.
            var parameters = new NavigationParameters();
            parameters.Add("project", projectVM);
            await NavigateAsync(deviceVM.ConfigurationViewUri, parameters);
        }

        protected override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Keeps only creatable metadata, ordered by Priority; OrderBy is stable, so equal
            // priorities keep the service's order.
            Transmitters = m_DeviceMetadataService.Devices
                .Where(metadata => metadata.IsCreatable)
                .OrderBy(metadata => metadata.Priority)
                .Select(metadata => new TransmitterMetadataViewModel(metadata)).ToArray();

            base.OnNavigatedTo(parameters);
        }

        protected override void OnNavigatedFrom(INavigationParameters parameters)
        {
            // Cleared on leaving, so the next arrival starts from a fresh list.
            Transmitters = null;
            base.OnNavigatedFrom(parameters);
        }
    }
}
