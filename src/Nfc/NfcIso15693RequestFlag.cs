/*
 * ISO 15693 request flags as combinable bits; HighDataRate | Address gives 34.
 */
using System;

namespace MineTra.Nfc
{
    [Flags]
    public enum NfcIso15693RequestFlag : int
    {
        DualSubCarriers= 1,
        HighDataRate= 2,
        Inventory= 4,
        ProtocolExtension= 8,
        Select= 16,
        Address= 32,
        Option= 64
    }
}
