/*
 * Four rotation steps in quarter turns, starting from zero degrees.
 */
namespace MineTra.Controls
{
    public enum Rotation
    {
        Rotate0 = 0,
        Rotate90,
        Rotate180,
        Rotate270,
    }

}
