// Stand-in for Xamarin.Essentials: DeviceDisplay, the phone's screen and its rotation.
using System;
using Android.App;
using Android.Util;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The phone's screen, read from the app's display metrics; its rotation follows the phone's.
    /// </summary>
    public static class DeviceDisplay
    {
        private static DisplayInfo m_Last;

        static DeviceDisplay()
        {
            m_Last = MainDisplayInfo;
            PhoneSystem.DisplayChanged += OnDisplayChanged;
        }

        /// <summary>
        /// Raised on the main thread when the screen's rotation changed.
        /// </summary>
        public static event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged;

        /// <summary>
        /// The screen now: upright (Rotation0) when taller than wide, a quarter turn (Rotation90)
        /// when wider, the phone's screen being naturally portrait.
        /// </summary>
        public static DisplayInfo MainDisplayInfo
        {
            get
            {
                DisplayMetrics metrics = Application.Context.Resources.DisplayMetrics;
                return new DisplayInfo(metrics.WidthPixels > metrics.HeightPixels ? DisplayRotation.Rotation90 : DisplayRotation.Rotation0);
            }
        }

        private static void OnDisplayChanged()
        {
            DisplayInfo now = MainDisplayInfo;
            if (now.Rotation == m_Last.Rotation)
            {
                return;
            }

            m_Last = now;
            MainThread.BeginInvokeOnMainThread(() => MainDisplayInfoChanged?.Invoke(null, new DisplayInfoChangedEventArgs(now)));
        }
    }
}
