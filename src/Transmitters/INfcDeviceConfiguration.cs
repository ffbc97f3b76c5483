namespace MineTra.Transmitters
{
    /// <summary>
    /// A device's configuration image as exchanged over NFC: read from the tag, merged with the
    /// device's own copy, given a write command and written back.
    /// </summary>
    public interface INfcDeviceConfiguration
    {
        /// <summary>
        /// The manufacture (project) id from the image's header.
        /// </summary>
        string ManufactureId { get; }

        /// <summary>
        /// Whether the device refuses configuration writes.
        /// </summary>
        bool IsWriteDisabled { get; }

        /// <summary>
        /// Puts a write command with the password (and a new password) into the header.
        /// </summary>
        void SetWriteCommand(string password, string newPassword = null);

        /// <summary>
        /// Takes over from the device's configuration what this one does not edit.
        /// </summary>
        void UpdateFromTransmitter(INfcDeviceConfiguration other);

        /// <summary>
        /// Whether the given image holds the same header command and user settings.
        /// </summary>
        bool TransmitterDataEquals(byte[] configurationData);

        /// <summary>
        /// The header and user blocks as written to the tag; a blank header is all zeros.
        /// </summary>
        byte[] ToArray(bool blankHeader = false);
    }
}
