// Stand-in for Mono.Android: Android.Runtime.ResourceIdManager, which fixes up the app's resource ids.
namespace Android.Runtime
{
    /// <summary>
    /// Brings the resource ids of the app's Resource classes up to date.
    /// </summary>
    public static class ResourceIdManager
    {
        /// <summary>
        /// Called by the generated Resource classes; the ids the build wrote are final here, as the
        /// app is its only package, so there is nothing to update.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }
}
