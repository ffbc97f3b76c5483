// Stand-in for Acr.UserDialogs: MaskType, the shade behind a loading dialog.
namespace Acr.UserDialogs
{
    /// <summary>
    /// The shade behind a loading dialog. The app only passes it on (null) and the phone's screen
    /// draws no shades, so no value is named.
    /// </summary>
    public enum MaskType
    {
    }
}
