// Stand-in for Mono.Android: Android.OS.Handler, which posts work to a looper's queue.
using System;
using System.Threading;

namespace Android.OS
{
    /// <summary>
    /// Posts work to the queue of its looper, at once or after a delay.
    /// </summary>
    public class Handler
    {
        private readonly Looper m_Looper;

        /// <summary>
        /// A handler for the given looper's queue.
        /// </summary>
        public Handler(Looper looper)
        {
            m_Looper = looper;
        }

        /// <summary>
        /// Queues the action on the looper.
        /// </summary>
        public bool Post(Action action)
        {
            m_Looper.Enqueue(action);
            return true;
        }

        /// <summary>
        /// Queues the action on the looper once delayMillis milliseconds have passed.
        /// </summary>
        public bool PostDelayed(Action action, long delayMillis)
        {
            Timer timer = null;
            timer = new Timer(_ =>
            {
                timer.Dispose();
                m_Looper.Enqueue(action);
            });
            timer.Change(Math.Max(0, delayMillis), Timeout.Infinite);
            return true;
        }
    }
}
