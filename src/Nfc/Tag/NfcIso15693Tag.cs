/*
 * Wraps an Android NfcV handle so callers can read, write and send custom commands to an ISO/IEC
 * 15693 tag through the INfcIso15693Tag interface. Each public operation builds a command payload,
 * and the shared TranceiveAsync puts the request flags byte in front, sends the frame, strips the
 * status byte from the reply and turns platform exceptions into the app's own exception types.
 * ConnectAsync must run before any block-sized work, because it reads block 0 to learn BlockSize,
 * and the write checks and multi-block chunking all divide by that value. Multi-block reads and
 * writes either loop over single-block commands or send native multi-block commands in chunks
 * sized from MaxTranceiveLength.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Nfc;
using Android.Nfc.Tech;
using MineTra.Data;

namespace MineTra.Nfc.Tag
{
    internal class NfcIso15693Tag : INfcIso15693Tag
    {
        /// <summary>
        /// Android handle for the tag; every command goes out through it, and Close is called on it
        /// at disconnect.
        /// </summary>
        private readonly NfcV tag;

        /// <summary>
        /// Copied once from the handle in the constructor and used later to size multi-block
        /// chunks.
        /// </summary>
        private readonly int PlatformMaxTranceiveLength;

        /// <summary>
        /// Reports false when there is no handle, and also when Android throws SecurityException,
        /// which it can do for a tag that has gone out of range; that exception is logged rather
        /// than rethrown.
        /// </summary>
        private bool PlatformIsConnected
        {
            get
            {
                try
                {
                    return tag?.IsConnected ?? false;
                }
                catch (Java.Lang.SecurityException ex)
                {
                    Console.WriteLine($"${nameof(NfcIso15693Tag)}.{nameof(PlatformIsConnected)} {ex}");
                    return false;
                }
            }
        }

        public NfcIso15693Tag(NfcV tag, byte[] identifier)
        {
            //In Xamarin byte array is display in reverse order
            PlatformMaxTranceiveLength = tag.MaxTransceiveLength;
            Identifier = identifier.Reverse().ToArray();
            // BlockSize stays 0 until ConnectAsync reads block 0, and the write length checks and
            // chunk sizes divide by it.
            BlockSize = default;
            // Both flags default to true, so multi-block calls are sent as a series of
            // single-block commands unless the caller clears them.
            EmulateReadMultiple = true;
            EmulateWriteMultiple = true;
            this.tag = tag;
        }

        private async Task PlatformConnectAsync()
        {
            // If the tag is already connected, nothing is sent and the earlier BlockSize is kept.
            if (IsConnected == false)
            {
                try
                {
                    await tag.ConnectAsync();
                    // The reply to a block 0 read, with its status byte already removed, is
                    // exactly one block, so its length becomes BlockSize; for example, a 4-byte
                    // reply sets BlockSize to 4.
                    byte[] result = await ReadSingleBlock(NfcIso15693RequestFlag.HighDataRate, 0);
                    BlockSize = result.Length;
                }
                catch (Java.Lang.SecurityException)
                {
                    // rethrow tag lost exception
                    throw new NfcTagLostExcepetion();
                }
                catch (Android.Nfc.TagLostException)
                {
                    // rethrow tag lost exception
                    throw new NfcTagLostExcepetion();
                }
                catch (Java.IO.IOException ex)
                {
                    // Converts the Java exception into System.IO.IOException, so callers only need
                    // to catch .NET types.
                    throw new IOException(ex.Message);
                }
            }
        }

        /// <summary>
        /// Frame layout is the flags byte followed by the payload. For example, reading block 5
        /// sends [flags, read code, 5], and a reply of [0x00, d0, d1, d2, d3] returns the four data
        /// bytes. A null payload sends the flags byte alone.
        /// </summary>
        private async Task<byte[]> TranceiveAsync(NfcIso15693RequestFlag flags, byte[] payload)
        {
            List<byte> command = new List<byte>();
            payload = payload ?? Array.Empty<byte>();
            command.Add((byte)flags);
            command.AddRange(payload);
            try
            {
                var response = await tag.TransceiveAsync(command.ToArray());
                if (response != null && response.Length > 0)
                {
                    // The first reply byte is the tag's status; only 0x00 counts as success, and
                    // any other value is reported as an IOException with that code.
                    byte errorCode = response[0];
                    byte[] payloadData = response.Skip(1).ToArray();
                    //No Error has occurred
                    if (errorCode == 0x00)
                    {
                        return payloadData;
                    }
                    else
                    {
                        //Error has occurred
                        throw new IOException($"{nameof(NfcIso15693Tag)}.{nameof(TranceiveAsync)} Error {errorCode}");
                    }
                }
                else
                {
                    // An empty or null reply is treated as a failed exchange rather than as empty
                    // data.
                    throw new IOException($"{nameof(NfcIso15693Tag)}.{nameof(TranceiveAsync)} no response from tag");
                }
            }
            catch (Android.Nfc.TagLostException)
            {
                // rethrow tag lost exception
                throw new NfcTagLostExcepetion();
            }
            catch (Java.Lang.SecurityException)
            {
                // rethrow tag lost exception
                throw new NfcTagLostExcepetion();
            }
            catch (Java.IO.IOException ex)
            {
                // The IOExceptions thrown above are .NET types, so they pass through untouched;
                // only Java IOExceptions raised by the transceive call are converted here.
                throw new IOException(ex.Message);
            }
        }


        public Task<byte[]> PlatformReadSingleBlock(NfcIso15693RequestFlag flags, byte blockNumber)
        {
            byte[] payload = { (byte)Iso15693Oprations.ReadSingleBlock, blockNumber };
            return TranceiveAsync(flags, payload);
        }

        public Task PlatformWriteSingleBlock(NfcIso15693RequestFlag flags, byte blockNumber, byte[] data)
        {
            // The buffer size comes from BlockSize, not from data.Length; WriteSingleBlock makes
            // sure the two are equal, so the data fills the buffer exactly.
            byte[] payload = new byte[2 + BlockSize];
            payload[0] = (byte)Iso15693Oprations.WriteSingleBlock;
            payload[1] = blockNumber;
            data.CopyTo(payload, 2);
            return TranceiveAsync(flags, payload);
        }

        public Task PlatformDisconnectAsync()
        {
            tag.Close();
            return Task.CompletedTask;
        }

        /// <summary>
        /// The manufacturer code is always placed right after the command code, followed by the
        /// caller's parameters.
        /// </summary>
        public Task<byte[]> PlatformCustomCommandAsync(NfcIso15693RequestFlag flags, byte commandCode, byte[] parameters)
        {
            byte[] payload = new byte[2 + parameters.Length];
            payload[0] = commandCode;
            payload[1] = ManufactureCode;
            parameters.CopyTo(payload, 2);
            return TranceiveAsync(flags, payload);
        }

        public Task<byte[]> PlatformExtendedReadSingleBlock(NfcIso15693RequestFlag flags, ushort blockNumber)
        {
            byte[] payload = new byte[3];
            payload[0] = (byte)Iso15693Oprations.ExtendedReadSingleblock;
            // Block numbers go out low byte first; for example, block 0x0123 is sent as 0x23 then
            // 0x01.
            payload[1] = (byte)blockNumber;
            payload[2] = (byte)(blockNumber >> 8);
            return TranceiveAsync(flags, payload);
        }

        public Task PlatformExtendedWriteSingleBlock(NfcIso15693RequestFlag flags, ushort blockNumber, byte[] data)
        {
            byte[] payload = new byte[3 + data.Length];
            payload[0] = (byte)Iso15693Oprations.ExtendedWriteSingleblock;
            payload[1] = (byte)blockNumber;
            payload[2] = (byte)(blockNumber >> 8);
            data.CopyTo(payload, 3);
            return TranceiveAsync(flags, payload);
        }

        public Task<byte[]> PlatformExtendedReadMultipleBlock(NfcIso15693RequestFlag flags, ushort blockNumber, ushort blockCount)
        {
            byte[] payload = new byte[5];
            // The count field holds the number of blocks minus one, so 3 blocks are sent as 2.
            // Callers here always pass at least 1, which keeps the decrement from wrapping to
            // 0xFFFF.
            blockCount--;
            payload[0] = (byte)Iso15693Oprations.ExtendedReadMultileBlocks;
            payload[1] = (byte)blockNumber;
            payload[2] = (byte)(blockNumber >> 8);
            payload[3] = (byte)blockCount;
            payload[4] = (byte)(blockCount >> 8);
            return TranceiveAsync(flags, payload);
        }

        public Task PlatformExtendedWriteMultipleBlock(NfcIso15693RequestFlag flags, ushort blockNumber, byte[] data)
        {
            byte[] payload = new byte[5 + data.Length];
            // The count field carries the number of blocks minus one, as for the read.
            ushort blockCount = (ushort)(data.Length / BlockSize - 1);
            payload[0] = (byte)Iso15693Oprations.ExtendedWriteMultipleBlocks;
            payload[1] = (byte)blockNumber;
            payload[2] = (byte)(blockNumber >> 8);
            payload[3] = (byte)blockCount;
            payload[4] = (byte)(blockCount >> 8);
            data.CopyTo(payload, 5);
            return TranceiveAsync(flags, payload);
        }

        /// <inheritdoc/>
        public byte[] Identifier { get; private set; }

        /// <inheritdoc/>
        public int BlockSize { get; private set; }

        /// <inheritdoc/>
        public bool EmulateReadMultiple { get; set; } = true;

        /// <inheritdoc/>
        public bool EmulateWriteMultiple { get; set; } = true;

        /// <inheritdoc/>
        public bool IsConnected => PlatformIsConnected;

        /// <inheritdoc/>
        public int MaxTranceiveLength => PlatformMaxTranceiveLength;
        
        /// <inheritdoc/>
        public byte ManufactureCode => Identifier[1];

        /// <inheritdoc/>
        private int MaxMultipleWriteBlockCount => (MaxTranceiveLength - 16) / BlockSize;

        /// <inheritdoc/>
        private int MaxMultipleReadBlockCount => (MaxTranceiveLength - 16) / BlockSize;

        /// <inheritdoc/>
        public Task ConnectAsync()
        {
            return PlatformConnectAsync();
        }

        /// <inheritdoc/>
        public Task DisconnectAsync()
        {
            return PlatformDisconnectAsync();
        }

        /// <inheritdoc/>
        public Task<byte[]> CustomCommandAsync(NfcIso15693RequestFlag flags, byte commandCode, byte[] parameters = null)
        {
            //ISO/IEC 15693-3 Page 36
            if (commandCode >= 0xA0 && commandCode <= 0xDF)
            {
                // A null parameter array becomes an empty one, so the payload is just the command
                // code and the manufacturer code.
                return PlatformCustomCommandAsync(flags, commandCode, parameters ?? Array.Empty<byte>());
            }
            else
            {
                // Codes outside 0xA0 to 0xDF inclusive are rejected before anything is sent to the
                // tag.
                throw new Exception($"{nameof(NfcIso15693Tag)}.{nameof(CustomCommandAsync)} not allowed command code {commandCode}");
            }
        }

        /// <inheritdoc/>
        public Task<byte[]> ReadSingleBlock(NfcIso15693RequestFlag flags, byte blockNumber)
        {
            return PlatformReadSingleBlock(flags, blockNumber);
        }

        /// <inheritdoc/>
        public Task WriteSingleBlock(NfcIso15693RequestFlag flags, byte blockNumber, byte[] data)
        {
            // Enforced here because PlatformWriteSingleBlock sizes its buffer from BlockSize;
            // before ConnectAsync, only an empty array passes this check.
            if (data.Length != BlockSize)
            {
                throw new Exception($"{nameof(NfcIso15693Tag)}.{nameof(WriteSingleBlock)} data length must be equal to {nameof(BlockSize)}");
            }
            return PlatformWriteSingleBlock(flags, blockNumber, data);
        }


        /// <inheritdoc/>
        public Task<byte[]> ExtendedReadSingleBlock(NfcIso15693RequestFlag flags, ushort blockNumber)
        {
            return PlatformExtendedReadSingleBlock(flags, blockNumber);
        }

        /// <inheritdoc/>
        public Task ExtendedWriteSingleBlock(NfcIso15693RequestFlag flags, ushort blockNumber, byte[] data)
        {
            return PlatformExtendedWriteSingleBlock(flags, blockNumber, data);
        }

        /// <inheritdoc/>
        public async Task<byte[]> ExtendedReadMultipleBlock(NfcIso15693RequestFlag flags, ushort blockNumber, ushort blockCount)
        {
            List<byte> data = new List<byte>();
            if (EmulateReadMultiple)
            {
                //Emulate with multiple read blocks
                for (int i = 0; i < blockCount; i++)
                {
                    // Each block's data is appended in order, so the result holds blockCount times
                    // BlockSize bytes. Block numbers are ushort, so numbers past 0xFFFF wrap
                    // around.
                    data.AddRange(await ExtendedReadSingleBlock(flags, (ushort)(i + blockNumber)));
                }
            }
            else
            {
                ushort remaningBlocks = blockCount;
                ushort blockIndex = blockNumber;
                while (remaningBlocks > 0)
                {
                    // Reads in chunks of at most MaxMultipleReadBlockCount blocks. For example,
                    // 130 blocks with a limit of 59 are read as 59, 59 and then 12.
                    ushort toRead = (ushort)Math.Min(MaxMultipleReadBlockCount, remaningBlocks);
                    //Native read
                    data.AddRange(await PlatformExtendedReadMultipleBlock(flags, blockIndex, toRead));
                    blockIndex += toRead;
                    remaningBlocks -= toRead;
                }
            }
            return data.ToArray();
        }

        /// <inheritdoc/>
        public async Task ExtendedWriteMultipleBlock(NfcIso15693RequestFlag flags, ushort blockNumber, byte[] data)
        {
            // Needs BlockSize from ConnectAsync; data whose length is not a multiple of BlockSize
            // is rejected before any write is sent.
            int blockCount = data.Length / BlockSize;
            if (data.Length % BlockSize != 0)
            {
                throw new Exception($"ExtendedWriteMultipleBlock data length must be a multiple of {nameof(BlockSize)}");
            }
            if (EmulateWriteMultiple)
            {
                for (int i = 0; i < blockCount; i++)
                {
                    // Takes the i-th BlockSize-byte slice of the data, so block blockNumber + i
                    // receives bytes i*BlockSize through (i+1)*BlockSize - 1.
                    byte[] toWrite = data.Skip(i * BlockSize).Take(BlockSize).ToArray();
                    await ExtendedWriteSingleBlock(flags, (ushort)(blockNumber + i), toWrite);
                }
            }
            else
            {
                int remaningBlocks = blockCount;
                ushort blockIndex = blockNumber;
                int dataOffset = 0;
                while (remaningBlocks > 0)
                {
                    // Each chunk covers at most MaxMultipleWriteBlockCount blocks. dataOffset
                    // moves forward by the same number of bytes, so the data and the block index
                    // stay in step.
                    ushort toWrite = (ushort)Math.Min(MaxMultipleWriteBlockCount, remaningBlocks);
                    int dataSize = toWrite * BlockSize;
                    var toWriteData = data.Skip(dataOffset).Take(dataSize).ToArray();
                    await PlatformExtendedWriteMultipleBlock(flags, blockIndex, toWriteData);
                    dataOffset += dataSize;
                    blockIndex += toWrite;
                    remaningBlocks -= toWrite;
                }
            }
        }

        /// <summary>
        /// Splits the data into consecutive pieces of chunkSize bytes; the length must be an exact
        /// multiple of chunkSize, otherwise it throws.
        /// </summary>
        private List<byte[]> ToChunks(byte[] data, int chunkSize)
        {
            var ret = new List<byte[]>();
            if (data.Length % chunkSize != 0)
            {
                throw new Exception($"NfcIso15693.{nameof(ToChunks)} data is not even length of {nameof(chunkSize)}");
            }
            for (int i = 0; i < data.Length; i += chunkSize)
            {
                ret.Add(data.Skip(i).Take(chunkSize).ToArray());
            }
            return ret;
        }

        /// <exception cref="NotImplementedException"></exception>
        public Task<byte[]> TransceiveAsync(byte[] data)
        {
            // Raw frames are not accepted here; all traffic goes through the private
            // TranceiveAsync, which adds the flags byte and checks the status byte.
            throw new NotImplementedException($"NfcISO15693Tag {nameof(TransceiveAsync)} shall not be called");
        }

        /// <exception cref="NotImplementedException"></exception>
        public Task<byte[]> TransceiveAsync(byte[] data, int timeout)
        {
            // Same as the overload above: the timeout is ignored and the call always throws.
            throw new NotImplementedException($"NfcISO15693Tag {nameof(TransceiveAsync)} shall not be called");
        }
    }
}
