using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MineTra.Utilities
{
    public static class ThreadHelper
    {
        /// <summary>
        /// Run an action on the UI thread and return the task performing the action
        /// </summary>
        public static Task RunOnUIThreadAsync(Action action)
        {
            // Completes the returned task once the posted action has run, so callers can await
            // work queued to the main thread.
            var tcs = new TaskCompletionSource<object>();
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    action();
                    tcs.SetResult(null);
                }
                catch (Exception ex)
                {
                    // Exceptions thrown by the action surface on the awaiting caller instead of on
                    // the UI thread.
                    tcs.SetException(ex);
                }
            });
            return tcs.Task;
        }
    }
}
