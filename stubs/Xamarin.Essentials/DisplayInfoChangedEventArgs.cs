// Stand-in for Xamarin.Essentials: DisplayInfoChangedEventArgs, the screen's new state.
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The screen's state after a change.
    /// </summary>
    public class DisplayInfoChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The new state.
        /// </summary>
        public DisplayInfoChangedEventArgs(DisplayInfo displayInfo)
        {
            DisplayInfo = displayInfo;
        }

        /// <summary>
        /// The screen's new state.
        /// </summary>
        public DisplayInfo DisplayInfo { get; }
    }
}
