/*
 * Screen orientation of the app: portrait, landscape, or left unspecified.
 */
namespace MineTra.Data
{
    public enum AppOrientation
    {
        Portrait,
        Landscape,
        Unspecified
    }
}
