// Stand-in for Xamarin.Essentials: DisplayInfo, the state of the phone's screen.
namespace Xamarin.Essentials
{
    /// <summary>
    /// The screen's rotation.
    /// </summary>
    public readonly struct DisplayInfo
    {
        /// <summary>
        /// The screen at the rotation.
        /// </summary>
        public DisplayInfo(DisplayRotation rotation)
        {
            Rotation = rotation;
        }

        /// <summary>
        /// How far the screen is turned.
        /// </summary>
        public DisplayRotation Rotation { get; }
    }
}
