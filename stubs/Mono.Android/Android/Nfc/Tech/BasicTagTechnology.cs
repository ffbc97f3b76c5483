// Stand-in for Mono.Android: Android.Nfc.Tech.BasicTagTechnology, the I/O shared by NfcA and NfcV.
using System.Linq;
using System.Threading.Tasks;

namespace Android.Nfc.Tech
{
    /// <summary>
    /// One technology of a tag: connect, then send raw commands to its chip.
    /// </summary>
    public abstract class BasicTagTechnology
    {
        private readonly string m_Tech;
        private bool m_IsConnected;

        protected BasicTagTechnology(Tag tag, string tech)
        {
            Tag = tag;
            m_Tech = tech;
        }

        /// <summary>
        /// The tag this technology belongs to.
        /// </summary>
        public Tag Tag { get; }

        /// <summary>
        /// Whether Connect has been called and Close not since, and the tag is still in the field.
        /// </summary>
        public bool IsConnected => m_IsConnected && Tag.Chip.IsPresent;

        /// <summary>
        /// Longest command, in bytes, the tag takes (MineTra's NFC code counts on 253).
        /// </summary>
        public int MaxTransceiveLength => 253;

        /// <summary>
        /// Opens I/O with the tag.
        /// </summary>
        public void Connect()
        {
            if (!Tag.Chip.IsPresent)
            {
                throw new TagLostException();
            }
            m_IsConnected = true;
        }

        /// <summary>
        /// Connect, off the calling thread.
        /// </summary>
        public Task ConnectAsync()
        {
            return Task.Run(Connect);
        }

        /// <summary>
        /// Ends I/O with the tag.
        /// </summary>
        public void Close()
        {
            m_IsConnected = false;
        }

        /// <summary>
        /// Sends data to the chip and returns its answer.
        /// </summary>
        public byte[] Transceive(byte[] data)
        {
            if (!m_IsConnected)
            {
                throw new Java.Lang.IllegalStateException("The tag is not connected");
            }

            if (data.Length > MaxTransceiveLength)
            {
                throw new Java.IO.IOException($"{data.Length} bytes are more than the tag takes");
            }

            return Tag.Chip.Transceive(m_Tech, data.ToArray());
        }

        /// <summary>
        /// Transceive, off the calling thread.
        /// </summary>
        public Task<byte[]> TransceiveAsync(byte[] data)
        {
            return Task.Run(() => Transceive(data));
        }

        /// <summary>
        /// Whether the tag has the technology.
        /// </summary>
        protected static bool Has(Tag tag, string tech)
        {
            return tag.GetTechList().Contains(tech);
        }
    }
}
