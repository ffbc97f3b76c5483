/*
 * Actions that can be requested when connecting to a device.
 */
namespace MineTra.Enums
{
    public enum ConnectDeviceAction
    {
        Read,
        Write,
        Monitoring,
        ResetToDefault,
        ChangePassword,
        ConfigSimulation
    }
}
