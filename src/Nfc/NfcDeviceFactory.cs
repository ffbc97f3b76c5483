/*
 * Picks a device wrapper for a scanned NFC tag by its interface type and NXP identification.
 * CreateAsync sends MIFARE tags to a version query and ISO 15693 tags to a signature query. Each
 * path connects the tag first, then checks the reply and returns a TagNT3H2211, TagLPC8N04 or
 * TagNTP5332. A tag that matches no case raises NfcUnknownTagExcepetion, which carries the hex
 * version or identifier where the code has one.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using static MineTra.Data.NfcNxpSignature;

namespace MineTra.Nfc
{
    public static class NfcDeviceFactory
    {
        private static readonly byte NxpManufactureCode = 0x04;

        private static readonly byte[] NT3H2211_VERSION   = new byte[] { 0x00, 0x04, 0x04, 0x05, 0x02, 0x02, 0x15, 0x03 };
        private static readonly byte[] NHS3100_VERSION    = new byte[] { 0x00, 0x04, 0x04, 0x06, 0x00, 0x00, 0x13, 0x03 };
        private static readonly byte[] LPC8N04_VERSION    = new byte[] { 0x00, 0x04, 0x09, 0x02, 0x00, 0x00, 0x13, 0x03 };

        private static async Task<byte[]> GetVersionNxpAsync(INfcMifareTag tag)
        {
            byte[] getVersion = new byte[] { 0x60 };

            byte[] version = await tag.TransceiveAsync(getVersion);

            return version;
        }

        private static async Task<Data.INfcDevice> CreateMifareAsync(INfcMifareTag tag)
        {
            // Only 7-byte identifiers whose first byte equals the NXP manufacturer code go
            // further; any other identifier fails with no message.
            if (tag.Identifier.Length == 7 && tag.Identifier[0] == NxpManufactureCode)
            {
                await tag.ConnectAsync();

                byte[] version = await GetVersionNxpAsync(tag);

                // The match is exact over all eight bytes, so a reply of any other length never
                // matches.
                if(version.SequenceEqual(NT3H2211_VERSION))
                {
                    return new TagNT3H2211(tag);
                }
                else if(version.SequenceEqual(NHS3100_VERSION) || version.SequenceEqual(LPC8N04_VERSION))
                {
                    // Both version replies map to TagLPC8N04, after a 100 ms wait.
                    await Task.Delay(100);
                    return new TagLPC8N04(tag);
                }

                // An unmatched reply is reported as dash-separated hex, for example bytes 0x00,
                // 0x04 give "00-04".
                throw new Data.NfcUnknownTagExcepetion(BitConverter.ToString(version));
            }
            else
            {
                throw new Data.NfcUnknownTagExcepetion();
            }
        }

        private static async Task<Data.INfcDevice> CreateIso15693Async(INfcIso15693Tag tag)
        {
            if (tag.ManufactureCode == NxpManufactureCode)
            {
                await tag.ConnectAsync();

                byte[] signature = await tag.CustomCommandAsync(NfcIso15693RequestFlag.HighDataRate, 0xBD, null);

                var nxp = new Data.NfcNxpSignature(signature);

                if(nxp.TagType == Data.NfcNxpSignatureTagType.Other)
                {
                    // Read-multiple emulation is switched off on the tag before it is wrapped, and
                    // the raw signature bytes are kept on the device.
                    tag.EmulateReadMultiple = false;
                    return new TagNTP5332(tag, signature);
                }
                else
                {
                    throw new Data.NfcUnknownTagExcepetion();
                }
            }
            else
            {
                throw new Data.NfcUnknownTagExcepetion();
            }
        }

        public static Task<Data.INfcDevice> CreateAsync(INfcTag tag)
        {
            if (tag is INfcMifareTag)
            {
                return CreateMifareAsync(tag as INfcMifareTag);
            }
            else if (tag is INfcIso15693Tag)
            {
                return CreateIso15693Async(tag as INfcIso15693Tag);

            }

            // Tags of any other interface type fail here with their identifier in hex.
            throw new Data.NfcUnknownTagExcepetion(BitConverter.ToString(tag.Identifier));
        }
    }
}
