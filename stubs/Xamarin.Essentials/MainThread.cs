// Stand-in for Xamarin.Essentials: MainThread, running work on Android's main (UI) thread.
using System;
using Android.OS;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Work for the app's main thread, the thread of Android's main looper.
    /// </summary>
    public static class MainThread
    {
        /// <summary>
        /// Runs the action at once when called on the main thread, else queues it there.
        /// </summary>
        public static void BeginInvokeOnMainThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread)
            {
                action();
            }
            else
            {
                new Handler(Looper.MainLooper).Post(action);
            }
        }
    }
}
