// Stand-in for Mono.Android: Android.Nfc.Tag, a tag the phone has discovered.
using Android.OS;

namespace Android.Nfc
{
    /// <summary>
    /// A discovered tag: its id, its technologies and [phone] the chip that answers for it.
    /// </summary>
    public sealed class Tag : IParcelable
    {
        private readonly byte[] m_Id;
        private readonly string[] m_TechList;

        /// <summary>
        /// [phone] A tag with the id and technologies (e.g. "android.nfc.tech.NfcA") of the chip.
        /// </summary>
        public Tag(byte[] id, string[] techList, ITagChip chip)
        {
            m_Id = id;
            m_TechList = techList;
            Chip = chip;
        }

        /// <summary>
        /// [phone] The chip that answers the tag's commands.
        /// </summary>
        public ITagChip Chip { get; }

        /// <summary>
        /// The tag's identifier (UID).
        /// </summary>
        public byte[] GetId()
        {
            return (byte[])m_Id.Clone();
        }

        /// <summary>
        /// The technologies' class names.
        /// </summary>
        public string[] GetTechList()
        {
            return (string[])m_TechList.Clone();
        }
    }
}
