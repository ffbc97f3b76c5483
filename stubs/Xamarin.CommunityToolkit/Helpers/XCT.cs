// Stand-in for Xamarin.CommunityToolkit: XCT.Init, the entry point the app's XCTInitCaller calls.
namespace Xamarin.CommunityToolkit.Helpers
{
    /// <summary>
    /// The toolkit's start.
    /// </summary>
    public static class XCT
    {
        /// <summary>
        /// Nothing to set up: toasts reach the phone through Android.App.Application.Context, which
        /// the phone provides; calling this only ties the app to this assembly.
        /// </summary>
        public static void Init()
        {
        }
    }
}
