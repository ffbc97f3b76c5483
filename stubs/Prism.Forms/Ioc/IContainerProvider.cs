// Stand-in for Prism.Forms: resolving services from the container.
using System;

namespace Prism.Ioc
{
    /// <summary>
    /// Gives out what was registered.
    /// </summary>
    public interface IContainerProvider
    {
        /// <summary>
        /// The registered instance or a new one (see Container).
        /// </summary>
        object Resolve(Type type);

        /// <summary>
        /// The registered instance or a new one (see Container).
        /// </summary>
        T Resolve<T>();
    }
}
