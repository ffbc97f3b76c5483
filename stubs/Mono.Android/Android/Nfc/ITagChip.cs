// Stand-in for Mono.Android: [phone] the simulated chip behind an Android.Nfc.Tag.
namespace Android.Nfc
{
    /// <summary>
    /// The chip a tag stands for; the phone's simulated devices implement it. It may throw
    /// TagLostException when the phone has been taken off the device.
    /// </summary>
    public interface ITagChip
    {
        /// <summary>
        /// Answers one command of the technology tech (e.g. "android.nfc.tech.NfcA").
        /// </summary>
        byte[] Transceive(string tech, byte[] data);

        /// <summary>
        /// Whether the chip is still in the phone's field.
        /// </summary>
        bool IsPresent { get; }
    }
}
