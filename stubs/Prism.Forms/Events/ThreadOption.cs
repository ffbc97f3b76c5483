// Stand-in for Prism.Forms: where a subscriber runs.
namespace Prism.Events
{
    /// <summary>
    /// The thread a subscriber's action runs on when the event is published.
    /// </summary>
    public enum ThreadOption
    {
        /// <summary>
        /// The thread that publishes.
        /// </summary>
        PublisherThread,

        /// <summary>
        /// Xamarin.Forms' main (UI) thread, queued with Device.BeginInvokeOnMainThread.
        /// </summary>
        UIThread
    }
}
