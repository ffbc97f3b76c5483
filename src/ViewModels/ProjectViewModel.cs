/*
 * Pairs a project name with its device view model and delegates dirty tracking to that device.
 */
using MineTra.Transmitters;
using MineTra.ViewModels.Devices;

namespace MineTra.ViewModels
{
    public class ProjectViewModel : BaseViewModel
    {
        public ProjectViewModel(IDeviceViewModel deviceViewModel)
        {
            DeviceViewModel = deviceViewModel;
            // Goes through the IsDirty property below, so a new project clears the device view
            // model's flag.
            IsDirty = false;
        }

        public ProjectViewModel(IDeviceViewModel deviceViewModel, string projectName) : this(deviceViewModel)
        {
            Name = projectName;
        }

        public string Name { get; set; }

        public IDeviceViewModel DeviceViewModel { get; set; }

        public TransmitterViewModel TransmitterViewModel
        {
            // Null when the device view model is not a TransmitterViewModel.
            get => DeviceViewModel as TransmitterViewModel;
            set => DeviceViewModel = value;
        }

        /// <summary>
        /// Hides the base IsDirty: it reads false and ignores writes when there is no device view
        /// model.
        /// </summary>
        public new bool IsDirty
        {
            get { return DeviceViewModel?.IsDirty ?? false; }
            set
            {
                if (DeviceViewModel != null)
                {
                    DeviceViewModel.IsDirty = value;
                }
            }
        }
    }
}
