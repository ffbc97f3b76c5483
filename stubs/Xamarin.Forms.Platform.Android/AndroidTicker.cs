// Stand-in for Xamarin.Forms.Platform.Android: the ticker that drives Xamarin.Forms animations.
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Signals the animations on the main thread about sixty times a second while any runs.
    /// </summary>
    internal class AndroidTicker : Ticker
    {
        private const long FrameMillis = 16;

        private readonly Handler m_Handler = new Handler(Looper.MainLooper);
        private bool m_Enabled;

        protected override void EnableTimer()
        {
            if (!m_Enabled)
            {
                m_Enabled = true;
                m_Handler.PostDelayed(Frame, FrameMillis);
            }
        }

        protected override void DisableTimer()
        {
            m_Enabled = false;
        }

        private void Frame()
        {
            if (m_Enabled)
            {
                SendSignals();
                m_Handler.PostDelayed(Frame, FrameMillis);
            }
        }
    }
}
