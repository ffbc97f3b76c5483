/*
 * Carries the requested connect action together with simulation settings (whether to start, and
 * which current) as a plain settable argument object.
 */
using MineTra.Enums;

namespace MineTra.ViewModels
{
    public class ConnectDeviceArguments
    {
        public ConnectDeviceArguments() { }

        public ConnectDeviceArguments(ConnectDeviceAction connectDeviceAction) { ConnectDeviceAction = connectDeviceAction; }

        public ConnectDeviceAction ConnectDeviceAction { get; set; }

        public bool SimulationDoStart { get; set; }

        public double SimulationCurrent { get; set; }
    }
}
