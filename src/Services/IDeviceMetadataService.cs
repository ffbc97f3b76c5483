using System.Collections.Generic;
using System.Threading.Tasks;
using MineTra.Transmitters;

namespace MineTra.Services
{
    /// <summary>
    /// The device models the app knows, loaded from the bundled metadata files.
    /// </summary>
    public interface IDeviceMetadataService
    {
        IEnumerable<DeviceMetadata> Devices { get; }

        DeviceMetadata GetDeviceById(string id);

        DeviceMetadata GetDeviceByName(string name);

        DeviceMetadata GetDeviceByProductId(string id);

        IEnumerable<DeviceMetadata> GetDeviceByManufactureId(string id);

        Task<bool> LoadAsync();
    }
}
