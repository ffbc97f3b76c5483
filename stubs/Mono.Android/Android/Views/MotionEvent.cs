// Stand-in for Mono.Android: Android.Views.MotionEvent, one touch event with its pointers.
using System;

namespace Android.Views
{
    /// <summary>
    /// A touch event: its action, the pointer acting and the position of every finger down.
    /// </summary>
    public class MotionEvent
    {
        private readonly int[] m_PointerIds;
        private readonly float[] m_X;
        private readonly float[] m_Y;

        /// <summary>
        /// [phone] An event the phone's screen produces now: the action, the index of the pointer
        /// acting (for Down, Up, PointerDown, PointerUp) and each pointer's id and position in pixels.
        /// </summary>
        public MotionEvent(MotionEventActions action, int actionIndex, int[] pointerIds, float[] x, float[] y)
        {
            ActionMasked = action;
            ActionIndex = actionIndex;
            m_PointerIds = pointerIds;
            m_X = x;
            m_Y = y;
            EventTime = Environment.TickCount64;
        }

        /// <summary>
        /// The action without the pointer index.
        /// </summary>
        public MotionEventActions ActionMasked { get; }

        /// <summary>
        /// Index of the pointer that went down or up.
        /// </summary>
        public int ActionIndex { get; }

        /// <summary>
        /// The number of fingers down.
        /// </summary>
        public int PointerCount => m_PointerIds.Length;

        /// <summary>
        /// When the event happened, in milliseconds since the phone started.
        /// </summary>
        public long EventTime { get; }

        /// <summary>
        /// The id of the pointer at the index.
        /// </summary>
        public int GetPointerId(int pointerIndex)
        {
            return m_PointerIds[pointerIndex];
        }

        /// <summary>
        /// X of the first pointer.
        /// </summary>
        public float GetX()
        {
            return m_X[0];
        }

        /// <summary>
        /// Y of the first pointer.
        /// </summary>
        public float GetY()
        {
            return m_Y[0];
        }

        /// <summary>
        /// X of the pointer at the index.
        /// </summary>
        public float GetX(int pointerIndex)
        {
            return m_X[pointerIndex];
        }

        /// <summary>
        /// Y of the pointer at the index.
        /// </summary>
        public float GetY(int pointerIndex)
        {
            return m_Y[pointerIndex];
        }
    }
}
