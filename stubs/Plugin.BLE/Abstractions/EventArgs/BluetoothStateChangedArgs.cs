// Stand-in for Plugin.BLE: BluetoothStateChangedArgs, a change of the phone's Bluetooth state.
namespace Plugin.BLE.Abstractions.EventArgs
{
    /// <summary>
    /// The state before and after a change.
    /// </summary>
    public class BluetoothStateChangedArgs : System.EventArgs
    {
        /// <summary>
        /// A change from <paramref name="oldState"/> to <paramref name="newState"/>.
        /// </summary>
        public BluetoothStateChangedArgs(BluetoothState oldState, BluetoothState newState)
        {
            OldState = oldState;
            NewState = newState;
        }

        /// <summary>
        /// The state before.
        /// </summary>
        public BluetoothState OldState { get; }

        /// <summary>
        /// The state now.
        /// </summary>
        public BluetoothState NewState { get; }
    }
}
