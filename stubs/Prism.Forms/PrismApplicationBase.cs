// Stand-in for Prism.Forms (not served by any package registry): the application base class that
// builds the container, runs the registrations and then OnInitialized, as Prism does.
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;

namespace Prism
{
    /// <summary>
    /// Registers the platform's types (called by PrismApplicationBase before the app's own RegisterTypes).
    /// </summary>
    public interface IPlatformInitializer
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
    }

    /// <summary>
    /// Application that owns the container. The constructor creates the container, registers Prism's
    /// services, the platform's and the app's types, then calls OnInitialized.
    /// </summary>
    public abstract class PrismApplicationBase : Application
    {
        private readonly IContainerExtension _containerExtension;

        protected PrismApplicationBase(IPlatformInitializer platformInitializer)
        {
            // A modal page closed by the device's back button (not by the navigation service) still
            // tells the pages that they were left and returned to.
            ModalPopped += (sender, e) => PageNavigationService.OnDevicePopped(e.Modal);

            _containerExtension = CreateContainerExtension();
            RegisterRequiredTypes(_containerExtension);
            platformInitializer?.RegisterTypes(_containerExtension);
            RegisterTypes(_containerExtension);
            NavigationService = (INavigationService)_containerExtension.Resolve(typeof(INavigationService));
            OnInitialized();
        }

        /// <summary>
        /// The running application (hides Application.Current).
        /// </summary>
        public static new PrismApplicationBase Current => Application.Current as PrismApplicationBase;

        public IContainerProvider Container => _containerExtension;

        /// <summary>
        /// The application's own navigation service: not bound to a page, so relative navigation
        /// starts from the page currently shown.
        /// </summary>
        protected INavigationService NavigationService { get; set; }

        protected abstract IContainerExtension CreateContainerExtension();

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();

        private void RegisterRequiredTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterInstance<IContainerProvider>(_containerExtension);
            containerRegistry.RegisterInstance<IContainerRegistry>(_containerExtension);
            containerRegistry.RegisterInstance<INavigationService>(new PageNavigationService(null));
            containerRegistry.RegisterInstance<IPageDialogService>(new PageDialogService());
            containerRegistry.RegisterInstance<IEventAggregator>(new EventAggregator());
            containerRegistry.RegisterForNavigation<NavigationPage>();
        }
    }
}
