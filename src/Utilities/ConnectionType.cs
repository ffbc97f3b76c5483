namespace MineTra.Utilities
{
    /// <summary>
    /// The radio a device is reached over.
    /// </summary>
    public enum ConnectionType
    {
        Bluetooth,
        Nfc
    }
}
