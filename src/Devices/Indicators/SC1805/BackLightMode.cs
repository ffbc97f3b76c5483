/*
 * Backlight modes for the SC1805 indicator: off, on, or dynamic.
 */
namespace MineTra.Devices.Indicators.SC1805
{
    public enum BackLightMode
    {
        BacklightOff,
        BacklightOn,
        BacklightDynamic
    }
}
