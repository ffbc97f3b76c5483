// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init, which sets Xamarin.Forms up on the phone.
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    /// <summary>
    /// Sets Xamarin.Forms' platform services up for the phone's screen, which has no pixels.
    /// </summary>
    public static class Forms
    {
        /// <summary>
        /// Whether Init has run.
        /// </summary>
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// The context (activity) Init was last given; renderers are created in it.
        /// </summary>
        public static Context Context { get; private set; }

        /// <summary>
        /// [phone] The UI thread: the app's main looper (Invoke, InvokeAsync, WaitIdle).
        /// </summary>
        public static Looper UiThread => Looper.MainLooper;

        /// <summary>
        /// Installs the platform services (main thread, timers, named sizes, idiom Phone, platform
        /// Android), the device info, the system resources and the renderers exported with
        /// [assembly: ExportRenderer] in the loaded assemblies.
        /// </summary>
        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            if (IsInitialized)
            {
                return;
            }
            Device.PlatformServices = new AndroidPlatformServices(activity);
            Device.Info = new AndroidDeviceInfo(activity);
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, ResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            IsInitialized = true;
        }
    }
}
