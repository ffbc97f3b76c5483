/*
 * Display wrapper around a DeviceMetadata entry that exposes its name and an image. ImageName is
 * copied from the metadata once in the constructor, while Name reads the metadata on each access;
 * ImageSource is left for other code to set.
 */
using MineTra.Transmitters;
using System;
using Xamarin.Forms;

namespace MineTra.ViewModels
{
    public class TransmitterMetadataViewModel : BaseViewModel
    {
        #region Constructor

        public TransmitterMetadataViewModel(DeviceMetadata transmitterMetadata)
        {
            this.TransmitterMetadata = transmitterMetadata;
            this.ImageName = transmitterMetadata.Image;
        }

        #endregion

        #region Public Properties

        public DeviceMetadata TransmitterMetadata { get; private set; }

        public String ImageName { get; set; }

        public ImageSource ImageSource { get; set; }

        public String Name {
            get
            {
                return this.TransmitterMetadata.Name;
            }
        }

        #endregion
    }
}
