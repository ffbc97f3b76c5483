/*
 * Builds devices and their view models by reflection from the type names held in DeviceMetadata. A
 * device comes from saved JSON configuration, from an NFC configuration or from Bluetooth device
 * info. Each path finds metadata through the metadata service and instantiates the type named by
 * DeviceType through a constructor matching the arguments passed. CreateByDevice then builds the
 * view model named by DeviceViewModel around that device. The NFC path tries every metadata
 * registered for the manufacturer until one succeeds, while the Bluetooth path commits to the
 * first metadata whose product id is compatible.
 */
using MineTra.Devices.Data;
using MineTra.Services;
using MineTra.Transmitters;
using MineTra.Utilities;
using MineTra.ViewModels.Devices;
using Newtonsoft.Json;
using PCLExt.FileStorage;
using System;
using System.Threading.Tasks;

namespace MineTra.Devices.Utilities
{
    public class DeviceFactory
    {
        private readonly IDeviceMetadataService m_DeviceMetadataService;
        /// <summary>
        /// Supplies the user sign and temperature unit in Create, and is handed to every view model
        /// built here.
        /// </summary>
        private readonly ISettingsService m_SettingsService;
        /// <summary>
        /// Not used by the factory itself; it is only passed on to each view model's constructor.
        /// </summary>
        private readonly IDialogService m_DialogService;

        public DeviceFactory(IDeviceMetadataService deviceMetadataService, ISettingsService settingsService, IDialogService dialogService)
        {
            m_DeviceMetadataService = deviceMetadataService;
            m_SettingsService = settingsService;
            m_DialogService = dialogService;
        }

        /// <summary>
        /// Looks up metadata by product id; with no match the result is a Task holding null.
        /// </summary>
        public Task<IDevice> CreateDevice(string configuration, ProjectMetadata projectMetadata)
        {
            // The project only stores a product id, so the full metadata, including the type
            // names, has to be looked up again before deserializing.
            var transmitterMetadata = m_DeviceMetadataService.GetDeviceByProductId(projectMetadata.ProductId);
            if (transmitterMetadata == null)
                return Task.FromResult<IDevice>(null);
            return CreateDevice(configuration, transmitterMetadata);
        }

        /// <summary>
        /// The DeviceType class needs a constructor taking only a DeviceMetadata. If the type name
        /// does not resolve, Type.GetType yields null and Activator.CreateInstance throws. That
        /// exception reaches the caller.
        /// </summary>
        public IDeviceViewModel Create(DeviceMetadata deviceMetadata)
        {
            try
            {
                var type = Type.GetType(deviceMetadata.DeviceType);

                var device = Activator.CreateInstance(type, deviceMetadata) as IDevice;
              
                var viewModel = CreateByDevice(device);
                // Defaults from the current settings are stamped on the new device after the view
                // model exists, so they reach it through viewModel.Device.
                viewModel.Device.UserSign = m_SettingsService.UserSign;
                viewModel.Device.Unit = m_SettingsService.CurrentTemperatureUnit.Unit;
                return viewModel;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task<IDevice> CreateDevice(string configuration, DeviceMetadata transmitterMetadata)
        {
            IDevice device = null;
            // Deserialization runs on a pool thread, and the device is handed out through the
            // captured local once the task completes.
            await Task.Factory.StartNew(() =>
            {
                device = JsonConvert.DeserializeObject(configuration, Type.GetType(transmitterMetadata.DeviceType)) as IDevice;
                // Metadata is always overwritten with the looked-up object, whatever the JSON
                // held. If the JSON is "null" or is not an IDevice, the cast yields null and this
                // line faults the returned task.
                device.Metadata = transmitterMetadata;
            });
            return device;
        }

        /// <summary>
        /// Relies on device.Metadata already being set. The view model type needs a constructor
        /// taking (device, image, settings service, dialog service), and if the instance is not an
        /// IDeviceViewModel the result is null.
        /// </summary>
        public IDeviceViewModel CreateByDevice(IDevice device)
        {
            var viewModel = Activator.CreateInstance(
                Type.GetType(device.Metadata.DeviceViewModel),
                device, device.Metadata.Image, m_SettingsService, m_DialogService
                ) as IDeviceViewModel;

            return viewModel;
        }

        public IDeviceViewModel CreateFromNfcConfiguration(string manufactureId, INfcDeviceConfiguration configuration, out string errorMessage)
        {
            // A null configuration returns null with this empty message, so callers see no error
            // text for that case.
            errorMessage = "";
            if (configuration == null)
                return null;

            var metadataList = m_DeviceMetadataService.GetDeviceByManufactureId(manufactureId);
            // The first metadata whose DeviceType constructor accepts (configuration, metadata)
            // wins, and later candidates are not tried.
            foreach (var metadata in metadataList)
            {
                try
                {
                    var device = Activator.CreateInstance(
                        Type.GetType(metadata.DeviceType),
                        configuration, metadata) as IDevice;

                    return CreateByDevice(device);
                }
                catch (Exception ex)
                {
                    // Constructor failures through reflection arrive wrapped, so their inner
                    // message is kept, and a later inner message overwrites an earlier one. A
                    // plain message is used only if nothing is stored yet. For example, if
                    // candidate A's constructor throws "bad block" and candidate B fails with no
                    // inner exception, the result stays "bad block".
                    if (ex.InnerException != null)
                        errorMessage = ex.InnerException.Message;
                    else if (string.IsNullOrEmpty(errorMessage))
                        errorMessage = ex.Message;
                }
            }

            // Reached only when no metadata succeeded; the generic message stands only when the
            // loop collected none.
            if (string.IsNullOrEmpty(errorMessage))
                errorMessage = "Not supported transmitter";
            return null;
        }

        public IDeviceViewModel CreateFromBluetoothConfiguration(string manufactureId, string productId, string deviceInfo, string configuration)
        {
            // Both strings are needed by the device constructor, so an empty one stops the lookup
            // before the metadata service is queried.
            if (string.IsNullOrEmpty(deviceInfo) || string.IsNullOrEmpty(configuration))
                return null;

            var metadataList = m_DeviceMetadataService.GetDeviceByManufactureId(manufactureId);
            foreach (var metadata in metadataList)
            {
                // Only the first compatible metadata is used; if building that device fails, null
                // is returned without trying later entries.
                if (metadata.IsCompatibleProductId(productId))
                    return CreateFromBluetoothConfiguration(metadata, deviceInfo, configuration);
            }

            return null;
        }

        public IDeviceViewModel CreateFromBluetoothConfiguration(DeviceMetadata transmitterMetadata, string deviceInfo, string configuration)
        {
            try
            {
                // The DeviceType class needs a constructor taking (string deviceInfo, string
                // configuration, DeviceMetadata). Any exception, including one from
                // CreateByDevice, is swallowed and turned into a null result.
                var device = Activator.CreateInstance(
                    Type.GetType(transmitterMetadata.DeviceType),
                     deviceInfo, configuration, transmitterMetadata) as IDevice;

                return CreateByDevice(device);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
