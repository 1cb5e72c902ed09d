// Stand-in for Prism.Forms (not served by any package registry): the container abstraction Prism
// puts over the DI container (Prism.Unity.Forms implements it with Unity).
using System;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Ioc
{
    /// <summary>
    /// Resolves types from the container.
    /// </summary>
    public interface IContainerProvider
    {
        object Resolve(Type type);
    }

    /// <summary>
    /// Registers types with the container.
    /// </summary>
    public interface IContainerRegistry
    {
        IContainerRegistry RegisterInstance(Type type, object instance);

        IContainerRegistry RegisterSingleton(Type from, Type to);
    }

    /// <summary>
    /// A container that both registers and resolves.
    /// </summary>
    public interface IContainerExtension : IContainerProvider, IContainerRegistry
    {
    }

    /// <summary>
    /// Typed registrations and page registrations for navigation.
    /// </summary>
    public static class IContainerRegistryExtensions
    {
        public static IContainerRegistry RegisterInstance<TInterface>(this IContainerRegistry containerRegistry, TInterface instance)
        {
            return containerRegistry.RegisterInstance(typeof(TInterface), instance);
        }

        public static IContainerRegistry RegisterSingleton<TFrom, TTo>(this IContainerRegistry containerRegistry) where TTo : TFrom
        {
            return containerRegistry.RegisterSingleton(typeof(TFrom), typeof(TTo));
        }

        /// <summary>
        /// Registers the page under its class name; ViewModelLocator finds its view model by the
        /// naming convention (Views.XPage -> ViewModels.XPageViewModel).
        /// </summary>
        public static void RegisterForNavigation<TView>(this IContainerRegistry containerRegistry, string name = null) where TView : Page
        {
            PageNavigationRegistry.Register(name ?? typeof(TView).Name, typeof(TView), null);
        }

        /// <summary>
        /// Registers the page under its class name with the view model its BindingContext gets.
        /// </summary>
        public static void RegisterForNavigation<TView, TViewModel>(this IContainerRegistry containerRegistry, string name = null) where TView : Page
        {
            PageNavigationRegistry.Register(name ?? typeof(TView).Name, typeof(TView), typeof(TViewModel));
        }
    }
}
