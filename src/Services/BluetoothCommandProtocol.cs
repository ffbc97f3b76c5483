using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;

namespace MineTra.Services
{
    /// <summary>
    /// The command exchange over the device's GATT service: requests are written in chunks to its
    /// write characteristic, replies are collected from its notify characteristic up to CR.
    /// </summary>
    public class BluetoothCommandProtocol : BluetoothCommandProtocolBase
    {
        /// <summary>
        /// Bytes per write: the payload of the default ATT MTU of 23.
        /// </summary>
        private const int ChunkSize = 20;
        private static readonly TimeSpan ReplyTimeout = TimeSpan.FromSeconds(5);

        private readonly IService m_Service;
        private readonly StringBuilder m_Reply = new StringBuilder();
        private readonly object m_ReplyLock = new object();
        private ICharacteristic m_WriteCharacteristic;
        private ICharacteristic m_NotifyCharacteristic;
        private TaskCompletionSource<string> m_ReplyCompletion;

        public BluetoothCommandProtocol(IService service)
        {
            m_Service = service;
        }

        /// <summary>
        /// Finds the write and notify characteristics by their properties, starts the
        /// notifications, then reads the manufacture id.
        /// </summary>
        public override async Task InitializeAsync()
        {
            var characteristics = await m_Service.GetCharacteristicsAsync().ConfigureAwait(false);
            m_WriteCharacteristic = characteristics.FirstOrDefault(c => (c.Properties & (CharacteristicPropertyType.Write | CharacteristicPropertyType.WriteWithoutResponse)) != 0);
            m_NotifyCharacteristic = characteristics.FirstOrDefault(c => (c.Properties & (CharacteristicPropertyType.Notify | CharacteristicPropertyType.Indicate)) != 0);
            if (m_NotifyCharacteristic != null)
            {
                m_NotifyCharacteristic.ValueUpdated += OnValueUpdated;
                await m_NotifyCharacteristic.StartUpdatesAsync().ConfigureAwait(false);
            }

            await base.InitializeAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Null at once when the service lacks either characteristic.
        /// </summary>
        protected override async Task<string> TransceiveAsync(string request)
        {
            if (m_WriteCharacteristic == null || m_NotifyCharacteristic == null)
            {
                return null;
            }

            var completion = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            lock (m_ReplyLock)
            {
                m_Reply.Clear();
                m_ReplyCompletion = completion;
            }

            byte[] bytes = Encoding.Latin1.GetBytes(request);
            for (int offset = 0; offset < bytes.Length; offset += ChunkSize)
            {
                await m_WriteCharacteristic.WriteAsync(bytes.Skip(offset).Take(ChunkSize).ToArray()).ConfigureAwait(false);
            }

            Task finished = await Task.WhenAny(completion.Task, Task.Delay(ReplyTimeout)).ConfigureAwait(false);
            lock (m_ReplyLock)
            {
                m_ReplyCompletion = null;
            }

            return finished == completion.Task ? completion.Task.Result : null;
        }

        /// <summary>
        /// Collects notified bytes while a request waits; the reply ends with the first CR.
        /// </summary>
        private void OnValueUpdated(object sender, CharacteristicUpdatedEventArgs e)
        {
            lock (m_ReplyLock)
            {
                if (m_ReplyCompletion == null)
                {
                    return;
                }

                m_Reply.Append(Encoding.Latin1.GetString(e.Characteristic.Value));
                string reply = m_Reply.ToString();
                int end = reply.IndexOf('\r');
                if (end >= 0)
                {
                    m_ReplyCompletion.TrySetResult(reply.Substring(0, end + 1));
                }
            }
        }
    }
}
