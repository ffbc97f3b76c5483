namespace MineTra.Transmitters
{
    /// <summary>
    /// The loop current a transmitter drives on a sensor fault: up scale (&gt;= 21 mA) or down scale
    /// (&lt;= 3.6 mA).
    /// </summary>
    public enum ErrorIndication
    {
        UpScale,
        DownScale
    }
}
