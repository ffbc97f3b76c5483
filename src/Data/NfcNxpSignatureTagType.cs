namespace MineTra.Data
{
    /// <summary>
    /// NXP signature tag types. It holds a single member.
    /// </summary>
    public enum NfcNxpSignatureTagType
    {
        NxpNTP5322
    }
}
