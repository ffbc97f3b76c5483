using MineTra.Droid.Services;
using MineTra.Services;
using Prism;
using Prism.Ioc;

namespace MineTra.Droid
{
    /// <summary>
    /// Registers the Android implementations of the platform services.
    /// </summary>
    public class AndroidInitializer : IPlatformInitializer
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<INewPermissionsService, NewPermissionService>();
        }
    }
}
