// Stand-in for Prism.Forms (not served by any package registry): the navigation service. It creates
// pages and their view models from the container, builds MasterDetailPage / NavigationPage / modal
// stacks from a URI, and calls IInitialize, INavigatedAware and IPageLifecycleAware on pages and view
// models.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading.Tasks;
using Prism.AppModel;
using Prism.Common;
using Prism.Mvvm;
using Xamarin.Forms;

namespace Prism.Navigation
{
    /// <summary>
    /// One instance per view model, bound to its page (relative navigation and GoBack start there);
    /// the application's instance has no page and starts from the page shown.
    /// </summary>
    internal class PageNavigationService : INavigationService
    {
        /// <summary>
        /// Navigations in progress; pops made while it is above zero are this service's own, the
        /// others come from the device's back button.
        /// </summary>
        private static int _activeNavigations;

        private readonly Page _page;

        internal PageNavigationService(Page page)
        {
            _page = page;
        }

        private static INavigation AppNavigation => Application.Current.MainPage.Navigation;

        public async Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
        {
            _activeNavigations++;
            try
            {
                parameters = parameters ?? new NavigationParameters();
                var segments = new Queue<string>(UriParsingHelper.GetSegments(name));
                if (segments.Count == 0)
                    throw new ArgumentException($"The navigation URI '{name}' names no page.");

                var fromPage = GetCurrentPage();
                var created = new List<(Page Page, INavigationParameters Parameters)>();
                var modals = new List<Page>();
                if (UriParsingHelper.IsAbsolute(name))
                {
                    var root = CreatePage(segments.Dequeue(), parameters, created);
                    await ProcessAsync(root, segments, parameters, null, false, created, modals);
                    while (Application.Current.MainPage != null && AppNavigation.ModalStack.Count > 0)
                        await AppNavigation.PopModalAsync(false);
                    Application.Current.MainPage = root;
                }
                else
                {
                    var current = _page ?? fromPage ?? throw new InvalidOperationException("No page is shown to navigate from.");
                    await ProcessAsync(current, segments, parameters, useModalNavigation, animated, created, modals);
                }

                foreach (var modal in modals)
                    await AppNavigation.PushModalAsync(modal, animated);

                Invoke<INavigatedAware>(fromPage, aware => aware.OnNavigatedFrom(parameters));
                // Innermost page first, as Prism does.
                for (var i = created.Count - 1; i >= 0; i--)
                    Invoke<INavigatedAware>(created[i].Page, aware => aware.OnNavigatedTo(created[i].Parameters));
                return new NavigationResult { Success = true };
            }
            catch (Exception ex)
            {
                return Fail($"Navigation to '{name}' failed", ex);
            }
            finally
            {
                _activeNavigations--;
            }
        }

        /// <summary>
        /// Pops the page from its NavigationPage, or the top modal page when useModalNavigation is
        /// true or there is no NavigationPage page to go back to.
        /// </summary>
        public async Task<INavigationResult> GoBackAsync(INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
        {
            _activeNavigations++;
            try
            {
                parameters = parameters ?? new NavigationParameters();
                var fromPage = GetCurrentPage() ?? throw new InvalidOperationException("No page is shown.");
                var navigationPage = GetNavigationPage(_page ?? fromPage);
                var canPop = navigationPage?.Navigation.NavigationStack.Count > 1;
                if (useModalNavigation ?? !canPop)
                {
                    if (AppNavigation.ModalStack.Count == 0)
                        throw new InvalidOperationException("There is no modal page to go back from.");
                    await AppNavigation.PopModalAsync(animated);
                }
                else
                {
                    if (!canPop)
                        throw new InvalidOperationException("There is no page to go back to.");
                    await navigationPage.PopAsync(animated);
                }

                Invoke<INavigatedAware>(fromPage, aware => aware.OnNavigatedFrom(parameters));
                Invoke<INavigatedAware>(GetCurrentPage(), aware => aware.OnNavigatedTo(parameters));
                return new NavigationResult { Success = true };
            }
            catch (Exception ex)
            {
                return Fail("Going back failed", ex);
            }
            finally
            {
                _activeNavigations--;
            }
        }

        /// <summary>
        /// Pops every page above the root of the page's NavigationPage.
        /// </summary>
        public async Task<INavigationResult> GoBackToRootAsync(INavigationParameters parameters = null)
        {
            _activeNavigations++;
            try
            {
                parameters = parameters ?? new NavigationParameters();
                var navigationPage = GetNavigationPage(_page ?? GetCurrentPage()) ?? throw new InvalidOperationException("The page is not in a NavigationPage.");
                var popped = navigationPage.Navigation.NavigationStack.Skip(1).Reverse().ToList();
                await navigationPage.PopToRootAsync();
                foreach (var page in popped)
                    Invoke<INavigatedAware>(page, aware => aware.OnNavigatedFrom(parameters));
                Invoke<INavigatedAware>(GetCurrentPage(), aware => aware.OnNavigatedTo(parameters));
                return new NavigationResult { Success = true };
            }
            catch (Exception ex)
            {
                return Fail("Going back to the root page failed", ex);
            }
            finally
            {
                _activeNavigations--;
            }
        }

        /// <summary>
        /// The page the user sees: the top modal page, else MainPage, followed down through a
        /// MasterDetailPage's Detail and a NavigationPage's current page. Null before MainPage is set.
        /// </summary>
        internal static Page GetCurrentPage()
        {
            var mainPage = Application.Current?.MainPage;
            if (mainPage == null)
                return null;

            var modalStack = mainPage.Navigation.ModalStack;
            return GetShownChild(modalStack.Count > 0 ? modalStack[modalStack.Count - 1] : mainPage);
        }

        internal static string GetCurrentPath()
        {
            var mainPage = Application.Current?.MainPage;
            if (mainPage == null)
                return "/";

            var path = new StringBuilder();
            AppendPath(mainPage, path);
            foreach (var modal in mainPage.Navigation.ModalStack)
                AppendPath(modal, path);
            return path.ToString();
        }

        /// <summary>
        /// Tells the pages about a pop this service did not make (the device's back button).
        /// </summary>
        internal static void OnDevicePopped(Page popped)
        {
            if (_activeNavigations > 0)
                return;

            var parameters = new NavigationParameters();
            Invoke<INavigatedAware>(GetShownChild(popped), aware => aware.OnNavigatedFrom(parameters));
            Invoke<INavigatedAware>(GetCurrentPage(), aware => aware.OnNavigatedTo(parameters));
        }

        /// <summary>
        /// Calls the action on the page and on its BindingContext, for each that implements T.
        /// </summary>
        internal static void Invoke<T>(Page page, Action<T> action) where T : class
        {
            if (page is T pageAware)
                action(pageAware);
            // Only a BindingContext set on the page itself: a NavigationPage or a page without a
            // view model inherits its parent's, whose view model is told about its own page.
            if (page != null && page.IsSet(BindableObject.BindingContextProperty) && page.BindingContext is T viewModelAware && !ReferenceEquals(page, page.BindingContext))
                action(viewModelAware);
        }

        /// <summary>
        /// Places the next segment's page relative to <paramref name="current"/>: as the Detail of a
        /// MasterDetailPage, pushed onto the NavigationPage that is or holds the current page, or
        /// else (and always when useModal is true, or for a NavigationPage segment) as a modal page.
        /// The remaining segments go on from the new page.
        /// </summary>
        private static async Task ProcessAsync(Page current, Queue<string> segments, INavigationParameters parameters, bool? useModal,
            bool animated, List<(Page, INavigationParameters)> created, List<Page> modals)
        {
            if (segments.Count == 0)
                return;

            var page = CreatePage(segments.Dequeue(), parameters, created);
            var navigationPage = GetNavigationPage(current);
            if (useModal != true && current is FlyoutPage masterDetail)
            {
                await ProcessAsync(page, segments, parameters, null, false, created, modals);
                masterDetail.Detail = page;
                masterDetail.IsPresented = false;
            }
            else if (useModal != true && navigationPage != null && !(page is NavigationPage))
            {
                await navigationPage.PushAsync(page, animated && navigationPage.Parent != null);
                await ProcessAsync(page, segments, parameters, null, animated, created, modals);
            }
            else
            {
                modals.Add(page);
                await ProcessAsync(page, segments, parameters, null, false, created, modals);
            }
        }

        /// <summary>
        /// Creates the registered page from the container; its view model comes from
        /// ViewModelLocator (set here when the XAML did not set AutowireViewModel), then
        /// IInitialize.Initialize runs and Appearing/Disappearing are forwarded to IPageLifecycleAware.
        /// </summary>
        private static Page CreatePage(string segment, INavigationParameters parameters, List<(Page, INavigationParameters)> created)
        {
            var name = UriParsingHelper.GetSegmentName(segment);
            var pageType = PageNavigationRegistry.GetPageType(name)
                ?? throw new InvalidOperationException($"No page is registered for navigation as '{name}'.");
            var page = (Page)CreateFromContainer(pageType);
            if (!page.IsSet(ViewModelLocator.AutowireViewModelProperty))
                ViewModelLocator.SetAutowireViewModel(page, true);

            page.Appearing += (sender, e) => Invoke<IPageLifecycleAware>(page, aware => aware.OnAppearing());
            page.Disappearing += (sender, e) => Invoke<IPageLifecycleAware>(page, aware => aware.OnDisappearing());
            if (page is NavigationPage navigationPage)
                navigationPage.Popped += (sender, e) => OnDevicePopped(e.Page);

            var segmentParameters = UriParsingHelper.GetSegmentParameters(segment, parameters);
            Invoke<IInitialize>(page, aware => aware.Initialize(segmentParameters));
            created.Add((page, segmentParameters));
            return page;
        }

        /// <summary>
        /// Calls the type's constructor with the fewest parameters (for a NavigationPage the
        /// parameterless one, not NavigationPage(Page root), which Unity would pick and fill with a
        /// blank page). Its parameters come from the container, except that an INavigationService
        /// parameter gets the given one (a view model gets the service bound to its page).
        /// </summary>
        internal static object CreateFromContainer(Type type, INavigationService navigationService = null)
        {
            var container = PrismApplicationBase.Current.Container;
            var constructor = type.GetConstructors().OrderBy(c => c.GetParameters().Length).First();
            var arguments = constructor.GetParameters()
                .Select(p => p.ParameterType == typeof(INavigationService) && navigationService != null ? navigationService : container.Resolve(p.ParameterType))
                .ToArray();
            try
            {
                return constructor.Invoke(arguments);
            }
            catch (TargetInvocationException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        private static NavigationPage GetNavigationPage(Page page) => page as NavigationPage ?? page?.Parent as NavigationPage;

        private static Page GetShownChild(Page page)
        {
            if (page is FlyoutPage masterDetail && masterDetail.Detail != null)
                return GetShownChild(masterDetail.Detail);
            if (page is NavigationPage navigationPage && navigationPage.CurrentPage != null)
                return GetShownChild(navigationPage.CurrentPage);
            return page;
        }

        private static void AppendPath(Page page, StringBuilder path)
        {
            path.Append('/').Append(PageNavigationRegistry.GetPageName(page.GetType()));
            if (page is FlyoutPage masterDetail && masterDetail.Detail != null)
                AppendPath(masterDetail.Detail, path);
            else if (page is NavigationPage navigationPage)
                foreach (var child in navigationPage.Navigation.NavigationStack)
                    AppendPath(child, path);
        }

        private static INavigationResult Fail(string what, Exception ex)
        {
            Console.WriteLine($"[Prism] {what}: {ex}");
            return new NavigationResult { Success = false, Exception = ex };
        }
    }
}
