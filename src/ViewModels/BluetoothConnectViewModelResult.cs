namespace MineTra.ViewModels
{
    /// <summary>
    /// Outcome of a Bluetooth command run from the connect page.
    /// </summary>
    public enum BluetoothConnectViewModelResult
    {
        Success,
        /// <summary>
        /// No answer or the link dropped; the device is closed and scanned for again.
        /// </summary>
        ConnectionLost,
        /// <summary>
        /// The device refused the command, or the user cancelled.
        /// </summary>
        Failure,
        /// <summary>
        /// The command was written but no response came.
        /// </summary>
        WriteException,
        /// <summary>
        /// The device answered with an error code.
        /// </summary>
        ResponseError
    }
}
