// Stand-in for Mono.Android: Android.Views.GestureDetector, which recognises gestures in touch events.
using Android.Content;

namespace Android.Views
{
    /// <summary>
    /// Recognises a double tap: a second finger down within the double-tap time of the first tap's
    /// lift, close to the first.
    /// </summary>
    public class GestureDetector
    {
        private const long DoubleTapTimeout = 300;
        private const float DoubleTapSlop = 100;

        private readonly SimpleOnGestureListener m_Listener;
        private MotionEvent m_FirstDown;
        private long m_FirstUpTime = -1;

        /// <summary>
        /// A detector that reports to the listener.
        /// </summary>
        public GestureDetector(Context context, SimpleOnGestureListener listener)
        {
            m_Listener = listener;
        }

        /// <summary>
        /// Feeds an event; true when it completed a gesture the listener handled.
        /// </summary>
        public bool OnTouchEvent(MotionEvent e)
        {
            switch (e.ActionMasked)
            {
                case MotionEventActions.Down:
                    if (m_FirstDown != null && m_FirstUpTime >= 0 && e.EventTime - m_FirstUpTime <= DoubleTapTimeout && IsClose(m_FirstDown, e))
                    {
                        var first = m_FirstDown;
                        m_FirstDown = null;
                        m_FirstUpTime = -1;
                        return m_Listener.OnDoubleTap(first);
                    }
                    m_FirstDown = e;
                    m_FirstUpTime = -1;
                    break;
                case MotionEventActions.Up:
                    m_FirstUpTime = m_FirstDown != null ? e.EventTime : -1;
                    break;
                case MotionEventActions.PointerDown:
                case MotionEventActions.Cancel:
                    m_FirstDown = null;
                    m_FirstUpTime = -1;
                    break;
            }
            return false;
        }

        private static bool IsClose(MotionEvent a, MotionEvent b)
        {
            float dx = a.GetX() - b.GetX();
            float dy = a.GetY() - b.GetY();
            return dx * dx + dy * dy < DoubleTapSlop * DoubleTapSlop;
        }

        /// <summary>
        /// A listener that handles no gesture unless a subclass does.
        /// </summary>
        public class SimpleOnGestureListener
        {
            /// <summary>
            /// A double tap; e is the first tap's down event.
            /// </summary>
            public virtual bool OnDoubleTap(MotionEvent e)
            {
                return false;
            }
        }
    }
}
