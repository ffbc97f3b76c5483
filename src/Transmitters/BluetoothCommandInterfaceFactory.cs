/*
 * Always returns the generic Bluetooth command interface and passes the manufacturer id through
 * unchanged, even when it is null.
 */
namespace MineTra.Transmitters
{
    public static class BluetoothCommandInterfaceFactory
    {
        public static BluetoothCommandInterface Create(string manufactureId = null)
        {
            return new BluetoothCommandInterfaceGeneric(manufactureId);
        }
    }
}
