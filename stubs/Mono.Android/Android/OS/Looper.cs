// Stand-in for Mono.Android: Android.OS.Looper, the app's main (UI) thread with its message queue.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Android.OS
{
    /// <summary>
    /// One dedicated thread that runs the work posted to its queue in order. The main looper is the
    /// app's UI thread; awaits on it continue on it.
    /// </summary>
    public sealed class Looper
    {
        private static readonly Lazy<Looper> s_MainLooper = new Lazy<Looper>(() => new Looper("main"));

        private readonly Queue<Action> m_Queue = new Queue<Action>();
        private readonly Thread m_Thread;
        private int m_Busy;

        /// <summary>
        /// [phone] Raised on the looper's thread when posted work throws; without a handler the
        /// exception ends the process, as an app crash does on Android.
        /// </summary>
        public static event Action<Exception> UnhandledException;

        private Looper(string name)
        {
            m_Thread = new Thread(Loop) { Name = name, IsBackground = true };
            m_Thread.Start();
        }

        /// <summary>
        /// The looper of the app's main thread.
        /// </summary>
        public static Looper MainLooper => s_MainLooper.Value;

        /// <summary>
        /// The looper's thread.
        /// </summary>
        public Thread Thread => m_Thread;

        /// <summary>
        /// True when called on the looper's own thread.
        /// </summary>
        public bool IsCurrentThread => Thread.CurrentThread == m_Thread;

        /// <summary>
        /// [phone] Runs the action on the looper's thread and waits for it; an exception reaches the
        /// caller. On the looper's own thread it runs at once.
        /// </summary>
        public void Invoke(Action action)
        {
            if (IsCurrentThread)
            {
                action();
                return;
            }
            InvokeAsync(action).GetAwaiter().GetResult();
        }

        /// <summary>
        /// [phone] Queues the action; the task ends when it has run, with its exception if any.
        /// </summary>
        public Task InvokeAsync(Action action)
        {
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            Enqueue(() =>
            {
                try
                {
                    action();
                    done.SetResult(true);
                }
                catch (Exception ex)
                {
                    done.SetException(ex);
                }
            });
            return done.Task;
        }

        /// <summary>
        /// [phone] Waits until the queue is empty and nothing runs on the looper (work posted
        /// meanwhile included); false when the timeout passes first or when called on the looper.
        /// </summary>
        public bool WaitIdle(TimeSpan timeout)
        {
            if (IsCurrentThread)
            {
                return false;
            }
            var end = DateTime.UtcNow + timeout;
            lock (m_Queue)
            {
                while (m_Queue.Count > 0 || m_Busy > 0)
                {
                    var left = end - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero)
                    {
                        return false;
                    }
                    Monitor.Wait(m_Queue, left);
                }
            }
            return true;
        }

        /// <summary>
        /// Adds work to the end of the queue (Handler.Post).
        /// </summary>
        internal void Enqueue(Action action)
        {
            lock (m_Queue)
            {
                m_Queue.Enqueue(action);
                Monitor.PulseAll(m_Queue);
            }
        }

        private void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(this));
            while (true)
            {
                Action action;
                lock (m_Queue)
                {
                    while (m_Queue.Count == 0)
                    {
                        Monitor.Wait(m_Queue);
                    }
                    action = m_Queue.Dequeue();
                    m_Busy = 1;
                }
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    var handler = UnhandledException;
                    if (handler == null)
                    {
                        throw;
                    }
                    handler(ex);
                }
                finally
                {
                    lock (m_Queue)
                    {
                        m_Busy = 0;
                        Monitor.PulseAll(m_Queue);
                    }
                }
            }
        }

        /// <summary>
        /// Sends the continuations of awaits made on the looper back to its queue.
        /// </summary>
        private sealed class LooperSynchronizationContext : SynchronizationContext
        {
            private readonly Looper m_Looper;

            public LooperSynchronizationContext(Looper looper)
            {
                m_Looper = looper;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                m_Looper.Enqueue(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                m_Looper.Invoke(() => d(state));
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }
}
