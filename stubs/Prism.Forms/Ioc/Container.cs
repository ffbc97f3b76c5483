// Stand-in for Prism.Forms: the container (registrations, constructor injection, singletons).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Ioc
{
    /// <summary>
    /// Builds classes through the constructor with the most parameters it can resolve; a
    /// parameter resolves when its type is registered. A class resolved by itself need not be
    /// registered (it is built anew each time), so a page or view model is built from its type.
    /// Also keeps the names of the pages and dialogs and the view model registered for a view.
    /// </summary>
    public class Container : IContainerRegistry, IContainerProvider
    {
        private readonly object m_SingletonLock = new object();
        private readonly Dictionary<Type, Type> m_Implementations = new Dictionary<Type, Type>();
        private readonly HashSet<Type> m_Singletons = new HashSet<Type>();
        private readonly ConcurrentDictionary<Type, object> m_Instances = new ConcurrentDictionary<Type, object>();
        private readonly Dictionary<string, Type> m_Pages = new Dictionary<string, Type>();
        private readonly Dictionary<string, Type> m_Dialogs = new Dictionary<string, Type>();
        private readonly Dictionary<Type, Type> m_ViewModels = new Dictionary<Type, Type>();

        /// <summary>
        /// Each Resolve of TFrom builds a new TTo.
        /// </summary>
        public IContainerRegistry Register<TFrom, TTo>() where TTo : TFrom
        {
            m_Implementations[typeof(TFrom)] = typeof(TTo);
            m_Singletons.Remove(typeof(TFrom));
            return this;
        }

        /// <summary>
        /// The first Resolve of TFrom builds a TTo; every later one returns that instance.
        /// </summary>
        public IContainerRegistry RegisterSingleton<TFrom, TTo>() where TTo : TFrom
        {
            m_Implementations[typeof(TFrom)] = typeof(TTo);
            m_Singletons.Add(typeof(TFrom));
            return this;
        }

        /// <summary>
        /// Every Resolve of T returns this instance.
        /// </summary>
        public IContainerRegistry RegisterInstance<T>(T instance)
        {
            m_Instances[typeof(T)] = instance;
            return this;
        }

        /// <summary>
        /// Makes the page reachable by navigation under the name (its type's name when null).
        /// </summary>
        public IContainerRegistry RegisterForNavigation<TView>(string name = null) where TView : Page
        {
            m_Pages[name ?? typeof(TView).Name] = typeof(TView);
            return this;
        }

        /// <summary>
        /// Makes the page reachable by navigation under the name, with TViewModel as its view model.
        /// </summary>
        public IContainerRegistry RegisterForNavigation<TView, TViewModel>(string name = null) where TView : Page
        {
            m_ViewModels[typeof(TView)] = typeof(TViewModel);
            return RegisterForNavigation<TView>(name);
        }

        /// <summary>
        /// Makes the view a dialog shown under the name (its type's name when null).
        /// </summary>
        public IContainerRegistry RegisterDialog<TView>(string name = null) where TView : View
        {
            m_Dialogs[name ?? typeof(TView).Name] = typeof(TView);
            return this;
        }

        /// <summary>
        /// Makes the view a dialog shown under the name, with TViewModel as its view model.
        /// </summary>
        public IContainerRegistry RegisterDialog<TView, TViewModel>(string name = null) where TView : View
        {
            m_ViewModels[typeof(TView)] = typeof(TViewModel);
            return RegisterDialog<TView>(name);
        }

        /// <summary>
        /// The registered instance or singleton, else a new instance of the registered (or the
        /// given) class; throws InvalidOperationException when it cannot be built.
        /// </summary>
        public object Resolve(Type type)
        {
            return Resolve(type, null);
        }

        /// <summary>
        /// As Resolve(typeof(T)).
        /// </summary>
        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T), null);
        }

        /// <summary>
        /// As Resolve(type), but every INavigationService in what is built (singletons apart) is
        /// the given one: a page's view model gets the page's own service.
        /// </summary>
        internal object Resolve(Type type, INavigationService navigationService)
        {
            if (navigationService != null && type == typeof(INavigationService))
            {
                return navigationService;
            }
            if (m_Instances.TryGetValue(type, out var instance))
            {
                return instance;
            }
            if (!m_Implementations.TryGetValue(type, out var implementation))
            {
                return Build(type, navigationService);
            }
            if (!m_Singletons.Contains(type))
            {
                return Build(implementation, navigationService);
            }
            lock (m_SingletonLock)
            {
                return m_Instances.GetOrAdd(type, key => Build(implementation, null));
            }
        }

        /// <summary>
        /// The page type registered for navigation under the name, or null.
        /// </summary>
        internal Type GetPageType(string name)
        {
            return m_Pages.TryGetValue(name, out var type) ? type : null;
        }

        /// <summary>
        /// The view type registered as a dialog under the name, or null.
        /// </summary>
        internal Type GetDialogType(string name)
        {
            return m_Dialogs.TryGetValue(name, out var type) ? type : null;
        }

        /// <summary>
        /// The view model registered together with the view type, or null.
        /// </summary>
        internal Type GetViewModelType(Type viewType)
        {
            return m_ViewModels.TryGetValue(viewType, out var type) ? type : null;
        }

        private object Build(Type type, INavigationService navigationService)
        {
            if (!type.IsClass || type.IsAbstract)
            {
                throw new InvalidOperationException($"Nothing is registered for {type.FullName}.");
            }
            var constructors = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).ToArray();
            foreach (var constructor in constructors)
            {
                var parameters = constructor.GetParameters();
                if (!parameters.All(p => CanResolve(p.ParameterType, navigationService)))
                {
                    continue;
                }
                var arguments = parameters.Select(p => Resolve(p.ParameterType, navigationService)).ToArray();
                try
                {
                    return constructor.Invoke(arguments);
                }
                catch (TargetInvocationException ex)
                {
                    ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                }
            }
            var missing = constructors.SelectMany(c => c.GetParameters()).Select(p => p.ParameterType)
                .Where(t => !CanResolve(t, navigationService)).Distinct().Select(t => t.Name);
            throw new InvalidOperationException($"No constructor of {type.FullName} can be called; not registered: {string.Join(", ", missing)}.");
        }

        private bool CanResolve(Type type, INavigationService navigationService)
        {
            return (navigationService != null && type == typeof(INavigationService))
                || m_Instances.ContainsKey(type) || m_Implementations.ContainsKey(type);
        }
    }
}
