namespace MineTra.Services
{
    /// <summary>
    /// The connection services of this phone; NfcConnectionService is null without NFC.
    /// </summary>
    public interface IConnectionServiceProvider
    {
        IBluetoothConnectionService BluetoothConnectionService { get; }

        INfcConnectionService NfcConnectionService { get; }
    }
}
