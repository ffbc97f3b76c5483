/*
 * Serializes a device to JSON text with Newtonsoft.Json, using the serializer's default settings
 * and the device's runtime type.
 */
namespace MineTra.Devices.Data
{
    public static class DeviceSerialization
    {
        public static string Serialize(IDevice device)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(device);

        }

        public static IDevice Deserialize(string ProductId, string configuration)
        {
            return null;
        }

    }
}
