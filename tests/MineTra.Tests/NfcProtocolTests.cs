/*
 * Exercises the NT3H2211 tag and command-processor classes against simulated chips saved as device
 * files in the temp folder. An offline write must carry the right password and leaves a pending
 * header behind. Sector selection must return false on a chip without sectors. Raw mailbox
 * requests must return the expected response codes.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Devices.Nfc;
using MineTra.Data;
using MineTra.Nfc;
using MineTra.Transmitters;
using Xunit;

namespace MineTra.Tests
{
    /// <summary>
    /// The protocol rules the NFC jobs rest on, between the app's tag and processor classes and a
    /// simulated NT3H2211 transmitter.
    /// </summary>
    public class NfcProtocolTests
    {
        /// <summary>
        /// The file name depends only on the online flag, so each call rewrites the same file with
        /// fresh settings. The cast expects the factory to build a TagNT3H2211 for this chip.
        /// </summary>
        private static async Task<TagNT3H2211> TouchAsync(bool online, string password)
        {
            string path = Path.Combine(Path.GetTempPath(), $"minetra-nt3h2211-{online}.json");
            new NfcDeviceFile { Chip = "NT3H2211", ManufactureId = "SC1904", ProductId = "MT0230-HEAD", Serial = "23000001", Online = online, Password = password }.Save(path);
            return (TagNT3H2211)await NfcDeviceFactory.CreateAsync(new ChipTag(NfcChip.Open(path)));
        }

        [Fact]
        public async Task OfflineWriteNeedsThePasswordWhoseHashTheReadSectionHolds()
        {
            var tag = await TouchAsync(false, "1234");
            var processor = new NfcCommandProcessorNT3H2211();

            // Each write uses the configuration just read with an empty password. The attempt with
            // 9999 must be refused, and the one with 1234 accepted.
            var refused = await Assert.ThrowsAsync<NfcException>(async () =>
                await processor.WriteConfigurationAsync(tag, (await processor.ReadConfigurationAsync(tag, "")).Configuration, "9999"));
            await processor.WriteConfigurationAsync(tag, (await processor.ReadConfigurationAsync(tag, "")).Configuration, "1234");

            // A read after the accepted write shows the header it left: the old password 1234 and
            // command 0x40.
            var pending = (NfcTransmitterConfiguration)(await processor.ReadConfigurationAsync(tag, "")).Configuration;
            Assert.Equal(ResponseCode.InvalidPassword, refused.Response.ResponseCode);
            Assert.Equal(("1234", (byte)0x40), (pending.Header.OldPassword, pending.Header.Command));
        }

        [Fact]
        public async Task SectorSelectOnATagWithoutSectorsFails()
        {
            string path = Path.Combine(Path.GetTempPath(), "minetra-nfca.json");
            new NfcDeviceFile { Chip = "NFC-A", Serial = "1" }.Save(path);
            var chip = new ChipTag(NfcChip.Open(path));

            // Both the tag class and the base class must answer false, not throw, when the chip
            // has no sectors.
            Assert.False(await new TagNT3H2211(chip).SelectSectorAsync(1));
            Assert.False(await new SectorDevice(chip).SelectSectorAsync(1));
        }

        /// <summary>
        /// The app's sector-selecting base class over a simulated chip.
        /// </summary>
        private class SectorDevice : NfcDeviceBase
        {
            private readonly ChipTag m_Tag;

            public SectorDevice(ChipTag tag)
            {
                m_Tag = tag;
                Identifier = tag.Identifier;
            }

            public override bool IsConnected => true;
            public override Task ConnectAsync() => Task.CompletedTask;
            public override void DisconnectAsync() { }
            public override void Close() { }
            /// <summary>
            /// Sends 0x30 and the page offset to the chip as a raw frame. The fast read and the
            /// page write throw NotSupportedException.
            /// </summary>
            public override Task<byte[]> ReadPagesAsync(int pageOffset) => m_Tag.TransceiveAsync(new byte[] { 0x30, (byte)pageOffset });
            public override Task<byte[]> ReadPagesFastAsync(int startPage, int endPage) => throw new NotSupportedException();
            protected override Task WritePageAsync(int pageOffset, byte[] data) => throw new NotSupportedException();
            protected override Task<byte[]> TransceiveAsync(byte[] data) => m_Tag.TransceiveAsync(data);
        }

        [Fact]
        public async Task MailboxAnswersLockPasswordCrcAndUnknownCommandErrors()
        {
            var tag = await TouchAsync(true, "0000");
            var processor = new NfcCommandProcessorNT3H2211();
            // Pads the request to 64 bytes, which is the 16 pages from 240 to 255. It writes them
            // in sector 0 and parses the same pages read back as the response.
            async Task<ResponseCode> Mailbox(params byte[] request)
            {
                var frame = new byte[64];
                request.CopyTo(frame, 0);
                await tag.SelectSectorAsync(0);
                await tag.WritePagesAsync(240, 255, frame);
                return NfcResponse.Parse(await tag.ReadPagesAsync(240, 255)).ResponseCode;
            }

            // Order matters here. The same 0x40 request answers PasswordProtected before the
            // request carrying four 0x30 bytes, which is "0000" in ASCII. After it, and once
            // sector 1's first 128 pages (512 bytes) are zeroed, the same request answers
            // CrcError.
            var wrongOld = await Assert.ThrowsAsync<NfcException>(() => processor.ChangePasswordAsync(tag, "1111", "2222"));
            var locked = await Mailbox(0x40);
            var unknown = await Mailbox(0x55);
            var unlocked = await Mailbox(0x08, 0x30, 0x30, 0x30, 0x30);
            await tag.SelectSectorAsync(1);
            await tag.WritePagesAsync(0, 127, new byte[512]);
            var corrupt = await Mailbox(0x40);

            Assert.Equal(ResponseCode.InvalidPassword, wrongOld.Response.ResponseCode);
            Assert.Equal((ResponseCode.PasswordProtected, ResponseCode.UnsupportedCommand), (locked, unknown));
            Assert.Equal((ResponseCode.Success, ResponseCode.CrcError), (unlocked, corrupt));
        }
    }
}
