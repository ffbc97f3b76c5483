// Stand-in for Xamarin.Forms.Platform.Android: the device info Xamarin.Forms reads, from the phone's screen.
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// The phone's screen size and density; follows the phone when it is rotated.
    /// </summary>
    internal class AndroidDeviceInfo : DeviceInfo
    {
        private readonly DisplayMetrics m_Metrics;

        public AndroidDeviceInfo(Context context)
        {
            m_Metrics = context.Resources.DisplayMetrics;
            UpdateOrientation();
            PhoneSystem.DisplayChanged += OnDisplayChanged;
        }

        public override Size PixelScreenSize => new Size(m_Metrics.WidthPixels, m_Metrics.HeightPixels);

        public override Size ScaledScreenSize => new Size(m_Metrics.WidthPixels / ScalingFactor, m_Metrics.HeightPixels / ScalingFactor);

        public override double ScalingFactor => m_Metrics.Density;

        protected override void Dispose(bool disposing)
        {
            PhoneSystem.DisplayChanged -= OnDisplayChanged;
            base.Dispose(disposing);
        }

        private void OnDisplayChanged()
        {
            new Handler(Looper.MainLooper).Post(() =>
            {
                UpdateOrientation();
                OnPropertyChanged(nameof(PixelScreenSize));
                OnPropertyChanged(nameof(ScaledScreenSize));
            });
        }

        private void UpdateOrientation()
        {
            // The orientation here comes from the screen's shape, so a square screen counts as
            // portrait. Xamarin.Forms on Android reads it from the resources' configuration
            // instead.
            CurrentOrientation = m_Metrics.HeightPixels >= m_Metrics.WidthPixels ? DeviceOrientation.Portrait : DeviceOrientation.Landscape;
        }
    }
}
