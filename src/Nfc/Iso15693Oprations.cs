namespace MineTra.Nfc
{
    /// <summary>
    /// ISO/IEC 15693 command codes (extended commands take a two-byte block address).
    /// </summary>
    public enum Iso15693Oprations : byte
    {
        ReadSingleBlock = 0x20,
        WriteSingleBlock = 0x21,
        ExtendedReadSingleblock = 0x30,
        ExtendedWriteSingleblock = 0x31,
        ExtendedReadMultileBlocks = 0x33,
        ExtendedWriteMultipleBlocks = 0x34
    }
}
