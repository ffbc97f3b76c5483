namespace MineTra.Data
{
    /// <summary>
    /// NXP signature tag types, by their byte in the signature (0, 1).
    /// </summary>
    public enum NfcNxpSignatureTagType
    {
        NxpNTP5322,
        Other
    }
}
