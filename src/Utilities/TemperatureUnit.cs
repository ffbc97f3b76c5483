namespace MineTra.Utilities
{
    /// <summary>
    /// Temperature units; the value is the unit's byte code in the device's configuration.
    /// </summary>
    public enum TemperatureUnit
    {
        Kelvin,
        Celcius,
        Fahrenheit,
        Rankine
    }
}
