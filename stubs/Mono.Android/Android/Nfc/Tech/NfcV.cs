// Stand-in for Mono.Android: Android.Nfc.Tech.NfcV (ISO 15693).
namespace Android.Nfc.Tech
{
    /// <summary>
    /// NFC-V access to a tag; requests (flags, command, parameters) go to the chip as they are and
    /// its answers start with the response flags.
    /// </summary>
    public sealed class NfcV : BasicTagTechnology
    {
        private const string Tech = "android.nfc.tech.NfcV";

        private NfcV(Tag tag)
            : base(tag, Tech)
        {
        }

        /// <summary>
        /// The tag's NfcV technology, or null when it has none.
        /// </summary>
        public static NfcV Get(Tag tag)
        {
            return Has(tag, Tech) ? new NfcV(tag) : null;
        }
    }
}
