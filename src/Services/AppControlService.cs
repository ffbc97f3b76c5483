using System;
using Android.App;
using Android.Content;
using Android.Views.InputMethods;
using MineTra.Data;
using Xamarin.Essentials;

namespace MineTra.Services
{
    /// <summary>
    /// Android hooks: the display's orientation, reported from startup on, and the soft keyboard.
    /// </summary>
    public class AppControlService : IAppControlService
    {
        private bool m_IsStarted;

        /// <summary>
        /// Raised after StartupPerformed whenever the display turns.
        /// </summary>
        public event EventHandler<EventArgs> AppOrientationChanged;

        /// <summary>
        /// Portrait or Landscape from the display's rotation, Unspecified when it reports none.
        /// </summary>
        public AppOrientation AppOrientation
        {
            get
            {
                DisplayRotation rotation = DeviceDisplay.MainDisplayInfo.Rotation;
                if (rotation == DisplayRotation.Rotation90 || rotation == DisplayRotation.Rotation270)
                {
                    return AppOrientation.Landscape;
                }

                return rotation == DisplayRotation.Rotation0 || rotation == DisplayRotation.Rotation180 ? AppOrientation.Portrait : AppOrientation.Unspecified;
            }
        }

        /// <summary>
        /// Called once the app has started; orientation changes are reported from then on.
        /// </summary>
        public void StartupPerformed()
        {
            if (m_IsStarted)
            {
                return;
            }

            m_IsStarted = true;
            DeviceDisplay.MainDisplayInfoChanged += (sender, e) => AppOrientationChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Hides the soft keyboard of the view that has the focus, if any.
        /// </summary>
        public void HideKeyboard()
        {
            Activity activity = Platform.CurrentActivity;
            var inputMethodManager = activity?.GetSystemService(Context.InputMethodService) as InputMethodManager;
            if (inputMethodManager != null && activity.CurrentFocus != null)
            {
                inputMethodManager.HideSoftInputFromWindow(activity.CurrentFocus.WindowToken, HideSoftInputFlags.None);
            }
        }
    }
}
