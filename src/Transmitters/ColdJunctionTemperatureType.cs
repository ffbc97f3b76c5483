namespace MineTra.Transmitters
{
    /// <summary>
    /// Where a thermocouple's cold junction temperature comes from; the value is its byte code in
    /// the device's configuration.
    /// </summary>
    public enum ColdJunctionTemperatureType
    {
        Internal,
        Fixed,
        External
    }
}
