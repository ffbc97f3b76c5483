// Stand-in for Xamarin.Forms.Platform.Android: the system resources an Application starts with.
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Gives Application its system resources: none, as the app uses no Device.Styles.
    /// </summary>
    internal class ResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            return new ResourceDictionary();
        }
    }
}
