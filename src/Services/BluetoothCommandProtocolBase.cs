using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using MineTra.Data;
using MineTra.Transmitters;

namespace MineTra.Services
{
    /// <summary>
    /// The Bluetooth command exchange: frames a command with the device's command interface, sends
    /// it, checks the reply and retries; one command at a time. The transport is the subclass's.
    /// </summary>
    public abstract class BluetoothCommandProtocolBase
    {
        private readonly SemaphoreSlim m_CommandLock = new SemaphoreSlim(1, 1);

        /// <summary>
        /// The command set of the connected device; the generic one until InitializeAsync has read
        /// the manufacture id.
        /// </summary>
        public BluetoothCommandInterface CommandInterface { get; private set; } = BluetoothCommandInterfaceFactory.Create();

        /// <summary>
        /// Asks the device for its manufacture id and takes the command interface for it; the id
        /// stays null when the device does not answer.
        /// </summary>
        public virtual async Task InitializeAsync()
        {
            BluetoothResponse response = await SendCommandAsync(BluetoothCommandInterface.ReadManufactureIdCommand, retries: 2).ConfigureAwait(false);
            bool isAnswered = BluetoothResponse.MapResponseCode(response?.ResponseCode) == ResponseCode.Success;
            CommandInterface = BluetoothCommandInterfaceFactory.Create(isAnswered ? response.Data : null);
        }

        /// <summary>
        /// Sends the command with its data and returns the device's reply, or null when no valid
        /// reply came in 1 + retries attempts. A reply with an error code is a valid reply.
        /// </summary>
        public async Task<BluetoothResponse> SendCommandAsync(string command, string data = null, int retries = 0)
        {
            string request = CommandInterface.CreateCommand(command, data);
            await m_CommandLock.WaitAsync().ConfigureAwait(false);
            try
            {
                for (int attempt = 0; attempt <= retries; attempt++)
                {
                    BluetoothResponse response = ParseResponse(command, await TransceiveAsync(request).ConfigureAwait(false));
                    if (response != null && response.IsChecksumValid)
                    {
                        return response;
                    }
                }

                return null;
            }
            finally
            {
                m_CommandLock.Release();
            }
        }

        /// <summary>
        /// Reads a reply "Stx code Rx command Rx status Rx packet [Rx data] Etx checksum CR" to the
        /// command; null when it does not match or answers another command. The checksum is the
        /// sum of the characters from Stx to Etx modulo 256 as two upper-case hex digits.
        /// </summary>
        private BluetoothResponse ParseResponse(string command, string reply)
        {
            if (reply == null)
            {
                return null;
            }

            Match match = Regex.Match(reply, CommandInterface.CommandResponseRegex);
            if (!match.Success || !CommandInterface.IsResponseCommand(command, match.Groups["Command"].Value))
            {
                return null;
            }

            int stx = match.Groups["ResponseCode"].Index - 1;
            int etx = match.Groups["Checksum"].Index - 1;
            int sum = 0;
            for (int i = stx; i <= etx; i++)
            {
                sum += reply[i];
            }

            bool isChecksumValid = (sum % 256).ToString("X2") == match.Groups["Checksum"].Value;
            return new BluetoothResponse(match.Groups["Command"].Value, match.Groups["Data"].Value, isChecksumValid)
            {
                ResponseCode = match.Groups["ResponseCode"].Value,
                DeviceStatus = DeviceStatusMapping.MapToString(match.Groups["DeviceStatus"].Value)
            };
        }

        /// <summary>
        /// Sends one framed request and returns the reply up to and including its CR, or null when
        /// none came in time.
        /// </summary>
        protected abstract Task<string> TransceiveAsync(string request);
    }
}
