// Stand-in for Mono.Android: Android.App.Application, the app's process-wide context.
using Android.Content;

namespace Android.App
{
    /// <summary>
    /// The app as a whole; its context outlives every activity.
    /// </summary>
    public class Application : Context
    {
        private static Application s_Current;

        /// <summary>
        /// The app; the last one created is the current one.
        /// </summary>
        public Application()
        {
            s_Current = this;
        }

        /// <summary>
        /// The app's context, created with the first read when the phone made none.
        /// </summary>
        public static Context Context => s_Current ?? new Application();
    }
}
