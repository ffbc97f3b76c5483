// Stand-in for Prism.Forms: the base class of the project's App.
namespace Prism
{
    /// <summary>
    /// The base class of the project's App (see PrismApplicationBase for the order of the calls).
    /// </summary>
    public abstract class PrismApplication : PrismApplicationBase
    {
        /// <summary>
        /// Sets up the application, with the platform's registrations when given.
        /// </summary>
        protected PrismApplication(IPlatformInitializer platformInitializer = null) : base(platformInitializer)
        {
        }
    }
}
