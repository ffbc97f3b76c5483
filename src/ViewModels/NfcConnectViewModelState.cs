namespace MineTra.ViewModels
{
    /// <summary>
    /// What the NFC connect method shows: waiting for a device, working on one, or offering to
    /// write the next one.
    /// </summary>
    public enum NfcConnectViewModelState
    {
        None,
        Processing,
        WriteAnother
    }
}
