/*
 * Chooses the NFC command processor by the device's concrete tag class, testing three tag classes
 * in order. Any other device, including null, raises NfcUnknownTagExcepetion.
 */
using System;
using System.Threading.Tasks;
using MineTra.Data;
using MineTra.Nfc;

namespace MineTra.Transmitters
{
    public static class NfcCommandProcessorFactory
    {
        public async static Task<INfcCommandProcessor> CreateAsync(INfcDevice device)
        {
            // The short delay makes the method complete asynchronously.
            await Task.Delay(1);

            if (device is TagNT3H2211)
                return new NfcCommandProcessorNT3H2211();

            if (device is TagLPC8N04)
                return new NfcCommandProcessorLPC8n04();

            if (device is MineTra.Nfc.TagNTP5332)
                return new NfcCommandProcessorNTP5332();

            throw new NfcUnknownTagExcepetion();
        }
    }
}
