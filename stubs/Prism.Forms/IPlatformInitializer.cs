// Stand-in for Prism.Forms: the platform's own registrations.
using Prism.Ioc;

namespace Prism
{
    /// <summary>
    /// Given to the application by the platform (MainActivity) to add its own registrations.
    /// </summary>
    public interface IPlatformInitializer
    {
        /// <summary>
        /// Called before the application's RegisterTypes.
        /// </summary>
        void RegisterTypes(IContainerRegistry containerRegistry);
    }
}
