namespace MineTra.Transmitters
{
    /// <summary>
    /// The unit a sensor type measures in; its limits and minimum span are given in it.
    /// </summary>
    public enum SensorUnit
    {
        Kelvin,
        Celsius,
        Ohm,
        Percent,
        Volt,
        MilliVolt,
        None
    }
}
