// Part of the phone (stubs/Phone): holding the phone to a simulated NFC device and taking it away.
using System.IO;
using Android.Nfc;
using Devices.Nfc;

namespace Phone
{
    /// <summary>
    /// The device the phone is held to, if any.
    /// </summary>
    public class PhoneNfc
    {
        NfcChip m_Held;

        /// <summary>
        /// `nfc FILE` holds the phone to the device in FILE (the one held before is lost); `nfc away`
        /// takes it off, so the tag answers nothing more.
        /// </summary>
        public void Execute(string argument)
        {
            m_Held?.TakeAway();
            m_Held = null;
            if (argument == "away")
            {
                return;
            }
            if (!File.Exists(argument))
            {
                throw new PhoneException("no device file " + argument);
            }
            m_Held = NfcChip.Open(argument);
            if (!NfcAdapter.DispatchTag(m_Held.Tag))
            {
                throw new PhoneException("no app took the tag");
            }
        }
    }
}
