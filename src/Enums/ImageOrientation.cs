/*
 * Where an image sits relative to its text, or centered.
 */
namespace MineTra.Enums
{
    public enum ImageOrientation
    {
        ImageToLeft,
        ImageOnTop,
        ImageToRight,
        ImageOnBottom, 
        ImageCentered
    }
}
