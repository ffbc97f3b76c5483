/*
 * Checks the Bluetooth command protocol against a fake transport that records each outgoing
 * request and plays back queued replies. Replies are built as frames split by control characters
 * and closed by a two-digit hex checksum and a carriage return. This lets the tests feed valid,
 * corrupted or foreign answers. They cover request framing and retrying on bad or mismatched
 * replies. They also cover reading the manufacture id during initialisation, parsing a monitoring
 * log and the checksum's letter case.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MineTra.Data;
using MineTra.Services;
using MineTra.Transmitters;
using Xunit;

namespace MineTra.Tests
{
    public class BluetoothCommandProtocolTests
    {
        private const char Stx = (char)0x02, Etx = (char)0x03, Rs = (char)0x1E;

        /// <summary>
        /// A transport that records each request and answers with the next queued reply.
        /// </summary>
        private class FakeTransport : BluetoothCommandProtocolBase
        {
            public readonly List<string> Requests = new List<string>();
            public readonly Queue<string> Replies = new Queue<string>();

            protected override Task<string> TransceiveAsync(string request)
            {
                Requests.Add(request);
                // An empty queue yields null, so once the queued replies run out every further
                // attempt goes unanswered.
                return Task.FromResult(Replies.Count > 0 ? Replies.Dequeue() : null);
            }
        }

        /// <summary>
        /// Builds a reply frame with the response code, the command, two fixed fields and the data.
        /// Its checksum is the sum of every frame character modulo 256 in upper-case hex, and
        /// adding one makes it deliberately wrong.
        /// </summary>
        private static string Reply(string code, string command, string data, bool validChecksum = true)
        {
            string frame = Stx + code + Rs + command + Rs + "00" + Rs + "01" + Rs + data + Etx;
            int sum = frame.Sum(c => c) + (validChecksum ? 0 : 1);
            return frame + (sum % 256).ToString("X2") + "\r";
        }

        [Fact]
        public async Task CommandIsFramedAndItsCheckedReplyReturned()
        {
            var transport = new FakeTransport();
            transport.Replies.Enqueue(Reply("00", "41", "A" + Rs + "B"));

            BluetoothResponse response = await transport.SendCommandAsync("41", "X");

            Assert.Equal(Stx + "41" + Rs + "9A" + Rs + "X" + Etx, transport.Requests.Single());
            Assert.Equal(("41", "A" + Rs + "B", true), (response.Command, response.Data, response.IsChecksumValid));
            Assert.Equal(ResponseCode.Success, BluetoothResponse.MapResponseCode(response.ResponseCode));
        }

        [Fact]
        public async Task BadOrForeignRepliesAreRetriedAndAnErrorCodeIsAnAnswer()
        {
            var transport = new FakeTransport();
            transport.Replies.Enqueue(Reply("00", "41", "", validChecksum: false));
            transport.Replies.Enqueue(Reply("00", "01", ""));
            transport.Replies.Enqueue(Reply("0A", "41", ""));

            // With three replies queued and retries set to 2, three requests go out. The
            // bad-checksum reply and the reply to another command are each retried. The reply
            // carrying an error code is returned as an answer.
            BluetoothResponse response = await transport.SendCommandAsync("41", retries: 2);

            Assert.Equal(3, transport.Requests.Count);
            Assert.Equal(ResponseCode.InvalidPassword, BluetoothResponse.MapResponseCode(response.ResponseCode));
            // With the queue now empty, retries set to 1 sends two unanswered requests and yields
            // null, bringing the count to five.
            Assert.Null(await transport.SendCommandAsync("41", retries: 1));
            Assert.Equal(5, transport.Requests.Count);
        }

        [Fact]
        public async Task ManufactureIdIsTakenFromAnAnsweredFfOnly()
        {
            var answered = new FakeTransport();
            answered.Replies.Enqueue(Reply("00", "FF", "SC2001"));
            await answered.InitializeAsync();
            var silent = new FakeTransport();
            await silent.InitializeAsync();

            Assert.Equal(Stx + "FF" + Rs + "9A" + Etx, answered.Requests.Single());
            Assert.Equal("SC2001", answered.CommandInterface.ManufactureId);
            // The silent transport never answers, so InitializeAsync sends FF three times and
            // leaves the manufacture id null.
            Assert.Equal(3, silent.Requests.Count);
            Assert.Null(silent.CommandInterface.ManufactureId);
        }

        [Fact]
        public void LogWithAPartialLastVariableGroupKeepsTheCurrentAtZero()
        {
            var data = new MonitoringData();
            string log = string.Join(Rs, "01", "00000000", "00", "01", "41B80000", "00", "00", "02", "01", "00", "1F40", "00");

            new BluetoothCommandInterfaceGeneric("SC2001").GetMonitoringDataFromLog(data, "2.1", log);

            Assert.Equal(23.0, data.Data);
            // The log's last variable group stops short, so the current is not filled from it and
            // stays at zero.
            Assert.Equal(0.0, data.Current);
        }

        [Fact]
        public async Task ReplyWithoutDataGivesTheDeviceStatusTextAndNeedsAnUpperCaseChecksum()
        {
            string frame = Stx + "09" + Rs + "01" + Rs + "2A" + Rs + "00" + Etx;
            string checksum = (frame.Sum(c => c) % 256).ToString("X2");
            var transport = new FakeTransport();
            transport.Replies.Enqueue(frame + checksum.ToLowerInvariant() + "\r");
            transport.Replies.Enqueue(frame + checksum + "\r");

            BluetoothResponse response = await transport.SendCommandAsync("01", retries: 1);

            // The lower-case checksum is rejected and the command is sent again. The second reply
            // is accepted, so two requests are sent in all.
            Assert.Equal(2, transport.Requests.Count);
            Assert.Equal(("", "Sensor Invalid"), (response.Data, response.DeviceStatus));
            Assert.Equal(ResponseCode.PasswordProtected, BluetoothResponse.MapResponseCode(response.ResponseCode));
        }
    }
}
