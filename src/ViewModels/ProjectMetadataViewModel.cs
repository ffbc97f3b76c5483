/*
 * Presents a saved project's metadata together with its device's display name and image. Name
 * reads and writes straight through to the wrapped ProjectMetadata, while ImageName is taken from
 * the device metadata once at construction and can be reassigned afterwards.
 */
using MineTra.Transmitters;
using MineTra.Utilities;

namespace MineTra.ViewModels
{
    public class ProjectMetadataViewModel : BaseViewModel
    {
        private readonly DeviceMetadata m_DeviceMetadata;

        public ProjectMetadataViewModel(ProjectMetadata projectMetadata, DeviceMetadata deviceMetadata)
        {
            m_DeviceMetadata = deviceMetadata;
            ProjectMetadata = projectMetadata;
            ImageName = deviceMetadata.Image;
        }

        public string ImageName { get; set; }

        public string Name
        {
            get => ProjectMetadata.Name;
            set => ProjectMetadata.Name = value;
        }

        public string TransmitterName => m_DeviceMetadata.Name;

        internal ProjectMetadata ProjectMetadata { get; set; }

        public Xamarin.Forms.ImageSource ImageSource { get; set; }
    }
}
