// Stand-in for Plugin.BLE: BleImplementation, Bluetooth LE over the Android system's Bluetooth switch.
using System;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;

namespace Plugin.BLE.Android
{
    /// <summary>
    /// The phone's Bluetooth LE: its state follows the system's BluetoothAdapter, which follows the
    /// phone's Bluetooth switch.
    /// </summary>
    public class BleImplementation : IBluetoothLE
    {
        private readonly object m_Lock = new object();
        private readonly Adapter m_Adapter;
        private BluetoothState m_State;

        /// <summary>
        /// Reads the state now and follows the phone's settings from here on.
        /// </summary>
        public BleImplementation()
        {
            m_Adapter = new Adapter(this);
            m_State = ReadState();
            global::Android.App.PhoneSystem.SettingsChanged += OnSettingsChanged;
        }

        /// <inheritdoc/>
        public event EventHandler<BluetoothStateChangedArgs> StateChanged;

        /// <inheritdoc/>
        public BluetoothState State => ReadState();

        /// <inheritdoc/>
        public bool IsOn => State == BluetoothState.On;

        /// <inheritdoc/>
        public bool IsAvailable => State != BluetoothState.Unavailable;

        /// <inheritdoc/>
        public IAdapter Adapter => m_Adapter;

        private static BluetoothState ReadState()
        {
            var adapter = global::Android.Bluetooth.BluetoothAdapter.DefaultAdapter;
            if (adapter == null)
            {
                return BluetoothState.Unavailable;
            }
            return adapter.IsEnabled ? BluetoothState.On : BluetoothState.Off;
        }

        /// <summary>
        /// The settings cover NFC too: only a change of Bluetooth's state is passed on. Switching
        /// Bluetooth off ends the scan and loses the connections.
        /// </summary>
        private void OnSettingsChanged()
        {
            BluetoothState oldState;
            BluetoothState newState = ReadState();
            lock (m_Lock)
            {
                oldState = m_State;
                m_State = newState;
            }
            if (oldState == newState)
            {
                return;
            }
            if (newState != BluetoothState.On)
            {
                m_Adapter.OnRadioOff();
            }
            StateChanged?.Invoke(this, new BluetoothStateChangedArgs(oldState, newState));
        }
    }
}
