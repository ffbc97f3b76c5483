/*
 * Wraps an Android NfcA tag so the app can connect to a card and exchange raw byte frames with it,
 * turning platform exceptions into the app's own exception types. Each public method forwards to a
 * matching Platform method. Connecting applies a fixed default timeout. The timeout overload of
 * transceive swaps in a caller's timeout for one exchange and then puts the default back.
 */
using Android.Nfc;
using Android.Nfc.Tech;
using MineTra.Data;
using Java.IO;
using System;
using System.Threading.Tasks;

namespace MineTra.Nfc.Tag
{
    class NfcMifareTag : INfcMifareTag
    {   
        public byte[] Identifier { get; private set; }

        private readonly int PlatformMaxTranceiveLength;

        NfcA tag;

        /// <summary>
        /// Reads the first identifier byte, so an empty identifier throws here.
        /// </summary>
        public byte ManufactureCode => Identifier[0];

        public bool IsConnected => PlatformIsConnected;

        private bool PlatformIsConnected
        {
            get
            {
                try
                {
                    // A null tag counts as not connected, and a SecurityException caught below
                    // also reports false.
                    return tag?.IsConnected ?? false;
                }
                catch (Java.Lang.SecurityException se)
                {
                    System.Console.WriteLine($"NfcMifareTag.PlatformIsConnected {se}");
                    return false;
                }
            }
        }

        public int MaxTranceiveLength => PlatformMaxTranceiveLength;

        public NfcMifareTag(NfcA tag, byte[] identifier)
        {
            // The platform limit is read once, at construction.
            PlatformMaxTranceiveLength = tag.MaxTransceiveLength;
            this.tag = tag;
            Identifier = identifier;
        }

        /// <summary>
        /// NfcA timeouts are in milliseconds.
        /// </summary>
        readonly int DefaultTimeout = 60;

        public async Task PlatformConnectAsync()
        {
            // A tag that is already connected is left alone, so the default timeout is only set on
            // a fresh connection.
            if (!tag.IsConnected)
            {
                try
                {
                    await tag.ConnectAsync();
                    tag.Timeout = DefaultTimeout;
                }
                catch (TagLostException)
                {
                    // A lost tag and a SecurityException both become NfcTagLostExcepetion. A Java
                    // IOException is rethrown as System.IO.IOException, keeping only its message.
                    throw new NfcTagLostExcepetion();
                }
                catch (Java.Lang.SecurityException)
                {
                    throw new NfcTagLostExcepetion();
                }
                catch (IOException ex)
                {
                    throw new System.IO.IOException(ex.Message);
                }                
            }
        }

        /// <summary>
        /// Completes at once without closing the tag.
        /// </summary>
        public Task PlatformDisconnectAsync() => Task.CompletedTask;


        public async Task<byte[]> PlatformTransceiveAsync(byte[] data)
        {
            try
            {
                return await tag.TransceiveAsync(data);
            }
            catch (TagLostException)
            {
                throw new NfcTagLostExcepetion();
            }
            catch (Java.Lang.SecurityException)
            {
                throw new NfcTagLostExcepetion();
            }
            catch (IOException ex)
            {
                throw new System.IO.IOException(ex.Message);
            }
        }

        public async Task<byte[]> PlatformTransceiveAsync(byte[] data, int timeout)
        {
            try
            {
                tag.Timeout = timeout;
                // Goes through the one-argument path, so the same exception mapping applies.
                return await TransceiveAsync(data);
            }
            finally
            {
                // Restores the default even on failure. For example, a call with a timeout of 500
                // sends with a 500 ms limit, and the timeout is 60 again afterwards.
                tag.Timeout = DefaultTimeout;
            }            
        }

        public Task ConnectAsync() => PlatformConnectAsync();

        public Task DisconnectAsync() => PlatformDisconnectAsync();

        public Task<byte[]> TransceiveAsync(byte[] data) => PlatformTransceiveAsync(data);

        public Task<byte[]> TransceiveAsync(byte[] data, int timeout) => PlatformTransceiveAsync(data, timeout);
    }
}
