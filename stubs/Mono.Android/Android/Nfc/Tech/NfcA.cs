// Stand-in for Mono.Android: Android.Nfc.Tech.NfcA (ISO 14443-3A).
namespace Android.Nfc.Tech
{
    /// <summary>
    /// NFC-A access to a tag; commands go to the chip as they are.
    /// </summary>
    public sealed class NfcA : BasicTagTechnology
    {
        private const string Tech = "android.nfc.tech.NfcA";

        private NfcA(Tag tag)
            : base(tag, Tech)
        {
        }

        /// <summary>
        /// The tag's NfcA technology, or null when it has none.
        /// </summary>
        public static NfcA Get(Tag tag)
        {
            return Has(tag, Tech) ? new NfcA(tag) : null;
        }

        /// <summary>
        /// Transceive timeout in milliseconds; the simulated chips answer at once.
        /// </summary>
        public int Timeout { get; set; }
    }
}
