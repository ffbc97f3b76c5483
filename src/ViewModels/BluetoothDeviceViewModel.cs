/*
 * Wraps one scanned BLE device for the device list, with a bindable flag that marks it as the
 * connected device; setting the flag to null stores false.
 */
using MineTra.Data;
using Prism.Mvvm;

namespace MineTra.ViewModels
{
    public class BluetoothDeviceViewModel : BindableBase
    {
        private bool m_IsConnectedDevice;
        public BluetoothDeviceViewModel(BleDeviceBase device)
        {
            Device = device;
        }

        public BleDeviceBase Device { get; private set; }

        public bool? IsConnectedDevice
        {
            get => m_IsConnectedDevice;
            set => SetProperty(ref m_IsConnectedDevice, value.GetValueOrDefault());
        }
    }
}
