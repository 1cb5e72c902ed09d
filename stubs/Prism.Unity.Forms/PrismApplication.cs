// Stand-in for Prism.Unity.Forms (not served by any package registry): the Prism application on a
// Unity container (the root element of App.xaml).
using System;
using Prism.Ioc;
using Unity;

namespace Prism.Unity
{
    /// <summary>
    /// PrismApplicationBase whose container is Unity.
    /// </summary>
    public abstract class PrismApplication : PrismApplicationBase
    {
        protected PrismApplication(IPlatformInitializer initializer = null)
            : base(initializer)
        {
        }

        protected override IContainerExtension CreateContainerExtension() => new UnityContainerExtension();
    }

    /// <summary>
    /// Prism's container calls mapped onto a UnityContainer.
    /// </summary>
    internal class UnityContainerExtension : IContainerExtension
    {
        private readonly IUnityContainer _container = new UnityContainer();

        public IContainerRegistry RegisterInstance(Type type, object instance)
        {
            _container.RegisterInstance(type, instance);
            return this;
        }

        public IContainerRegistry RegisterSingleton(Type from, Type to)
        {
            _container.RegisterSingleton(from, to);
            return this;
        }

        public object Resolve(Type type) => _container.Resolve(type);
    }
}
