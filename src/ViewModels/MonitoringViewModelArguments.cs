using MineTra.Services;
using MineTra.ViewModels.Devices;

namespace MineTra.ViewModels
{
    /// <summary>
    /// What the connect page hands to the monitoring page: the device read and the connection to
    /// read its values over.
    /// </summary>
    public class MonitoringViewModelArguments
    {
        /// <summary>
        /// The simulation flag is not kept; the monitoring page takes simulation from its own
        /// "Simulation" parameter.
        /// </summary>
        public MonitoringViewModelArguments(IDeviceViewModel deviceViewModel, IConnectionService connectionService, bool simulation = false)
        {
            DeviceViewModel = deviceViewModel;
            ConnectionService = connectionService;
        }

        public IDeviceViewModel DeviceViewModel { get; private set; }

        public IConnectionService ConnectionService { get; private set; }
    }
}
