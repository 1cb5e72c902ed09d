// Stand-in for Xamarin.Forms.Platform.Android's FormsAppCompatActivity and Platform (the Android platform
// assembly of Xamarin.Forms, not served for net10.0): hosts the Forms Application headless. It tracks the pages
// shown (MainPage, modal pages, NavigationPage stacks, master/detail), enables them for the platform and sends
// Appearing/Disappearing, creates the registered renderers of their views, mirrors the current page's
// ToolbarItems into the toolbar's menu, hands back presses and app links to Forms.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using AActivity = global::Android.App.Activity;
using AIntent = global::Android.Content.Intent;
using ABundle = global::Android.OS.Bundle;
using AToolbar = global::Android.Support.V7.Widget.Toolbar;
using AMenuItem = global::Android.Views.MenuItem;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>An AppCompat activity that shows a Forms Application.</summary>
    public class FormsAppCompatActivity : global::Android.Support.V7.App.AppCompatActivity
    {
        private Application _application;
        private Platform _platform;
        private bool _started;

        /// <summary>Layout of the tab bar (TabbedPage).</summary>
        public static int TabLayoutResource { get; set; }

        /// <summary>Layout of the toolbar; when set, the activity has a toolbar (its id is the app's Resource.Id.toolbar).</summary>
        public static int ToolbarResource { get; set; }

        /// <summary>Shows the application: its MainPage and everything it navigates to.</summary>
        protected void LoadApplication(Application application)
        {
            _application = application ?? throw new ArgumentNullException(nameof(application));
            AToolbar toolbar = null;
            if (ToolbarResource != 0)
            {
                toolbar = new AToolbar { Id = AppResourceId(GetType().Assembly, "Id", "toolbar") };
                Content.AddView(toolbar);
            }
            _platform = new Platform(application, this, toolbar);
            CheckForAppLink(Intent);
        }

        public override void OnBackPressed()
        {
            if (_platform != null && _platform.SendBackButtonPressed())
            {
                return;
            }
            base.OnBackPressed();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (_application == null)
            {
                return;
            }
            if (_started)
            {
                _application.SendResume();
            }
            else
            {
                _started = true;
                _application.SendStart();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            if (_started)
            {
                _application.SendSleep();
            }
        }

        protected override void OnNewIntent(AIntent intent)
        {
            base.OnNewIntent(intent);
            CheckForAppLink(intent);
        }

        private void CheckForAppLink(AIntent intent)
        {
            if (intent?.Action == AIntent.ActionView && intent.Data != null && Uri.TryCreate(intent.Data.ToString(), UriKind.Absolute, out var uri))
            {
                _application.SendOnAppLinkRequestReceived(uri);
            }
        }

        /// <summary>A resource id of the app (what aapt gives a layout's @+id/name): the const in its Resource class.</summary>
        private static int AppResourceId(Assembly assembly, string kind, string name)
        {
            var type = assembly.GetTypes().FirstOrDefault(t => t.Name == kind && t.DeclaringType?.Name == "Resource");
            return type?.GetField(name)?.GetValue(null) is int id ? id : 0;
        }
    }

    /// <summary>The headless platform of one activity: which pages are shown, their renderers, the toolbar, modal pages.</summary>
    public sealed class Platform : INavigation
    {
        private static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> _renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();
        private readonly Application _application;
        private readonly AActivity _activity;
        private readonly AToolbar _toolbar;
        private readonly List<Page> _modals = new List<Page>();
        private readonly Dictionary<ToolbarItem, AMenuItem> _menuItems = new Dictionary<ToolbarItem, AMenuItem>();
        private List<Page> _shown = new List<Page>();
        private bool _syncing;
        private bool _again;

        internal Platform(Application application, AActivity activity, AToolbar toolbar)
        {
            _application = application;
            _activity = activity;
            _toolbar = toolbar;
            application.NavigationProxy.Inner = this;
            application.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                {
                    // A new main page replaces the whole screen, modal pages included.
                    _modals.Clear();
                    Sync();
                }
            };
            application.ModalPushed += (s, e) => Sync();
            application.ModalPopped += (s, e) => Sync();
            Sync();
        }

        /// <summary>The renderer made for an element of a shown page (e.g. a WebViewRenderer), or null.</summary>
        public static IVisualElementRenderer GetRenderer(VisualElement element) =>
            element != null && _renderers.TryGetValue(element, out var renderer) ? renderer : null;

        /// <summary>The back button: the top modal page, else the main page; an unhandled press pops a modal page.</summary>
        internal bool SendBackButtonPressed()
        {
            if (_modals.Count > 0)
            {
                if (!_modals[_modals.Count - 1].SendBackButtonPressed())
                {
                    _application.MainPage.Navigation.PopModalAsync();
                }
                return true;
            }
            return _application.MainPage?.SendBackButtonPressed() ?? false;
        }

        /// <summary>Brings the shown pages up to date: Disappearing for pages gone, platform and Appearing for new ones.</summary>
        private void Sync()
        {
            if (_syncing)
            {
                _again = true;
                return;
            }
            _syncing = true;
            try
            {
                do
                {
                    _again = false;
                    var now = new List<Page>();
                    Collect(_modals.Count > 0 ? _modals[_modals.Count - 1] : _application.MainPage, now);
                    var gone = _shown.Where(p => !now.Contains(p)).Reverse().ToList();
                    var added = now.Where(p => !_shown.Contains(p)).ToList();
                    _shown = now;
                    foreach (var page in gone)
                    {
                        page.PropertyChanged -= OnPagePropertyChanged;
                        page.DescendantAdded -= OnDescendantAdded;
                        ((INotifyCollectionChanged)page.ToolbarItems).CollectionChanged -= OnToolbarItemsChanged;
                        page.SendDisappearing();
                    }
                    foreach (var page in added)
                    {
                        page.IsPlatformEnabled = true;
                        page.PropertyChanged += OnPagePropertyChanged;
                        page.DescendantAdded += OnDescendantAdded;
                        ((INotifyCollectionChanged)page.ToolbarItems).CollectionChanged += OnToolbarItemsChanged;
                        CreateRenderers(page);
                    }
                    foreach (var page in added)
                    {
                        page.SendAppearing();
                    }
                    UpdateToolbar();
                }
                while (_again);
            }
            finally
            {
                _syncing = false;
            }
        }

        private static void Collect(Page page, List<Page> shown)
        {
            if (page == null)
            {
                return;
            }
            shown.Add(page);
            if (page is FlyoutPage flyoutPage)
            {
                Collect(flyoutPage.Flyout, shown);
                Collect(flyoutPage.Detail, shown);
            }
            else if (page is IPageContainer<Page> container)
            {
                Collect(container.CurrentPage, shown);
            }
        }

        private void OnPagePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentPage" || e.PropertyName == "Detail" || e.PropertyName == "Flyout" || e.PropertyName == "Master")
            {
                Sync();
            }
        }

        private void OnDescendantAdded(object sender, ElementEventArgs e) => CreateRenderers(e.Element);

        private void OnToolbarItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => UpdateToolbar();

        /// <summary>Creates the registered renderer of each view of the element (once per view).</summary>
        private void CreateRenderers(Element element)
        {
            // Only views whose type has a registered handler get a renderer in this stub.
            // Xamarin.Forms on Android makes a renderer for every view, falling back to a default
            // renderer.
            if (element is VisualElement visual && !(element is Page) && !_renderers.TryGetValue(visual, out _)
                && Registrar.Registered.GetHandlerType(visual.GetType()) != null)
            {
                var renderer = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(visual, _activity);
                if (renderer != null)
                {
                    _renderers.Add(visual, renderer);
                    renderer.SetElement(visual);
                }
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
            {
                if (!(child is Page))
                {
                    CreateRenderers(child);
                }
            }
        }

        /// <summary>The menu shows the ToolbarItems of the current page, then those of the pages holding it.</summary>
        private void UpdateToolbar()
        {
            if (_toolbar == null)
            {
                return;
            }
            var items = new List<ToolbarItem>();
            for (Element element = _shown.LastOrDefault(); element is Page page; element = element.Parent)
            {
                items.AddRange(page.ToolbarItems);
            }
            var menu = _toolbar.MenuItems.Items;
            menu.Clear();
            foreach (var item in items)
            {
                if (!_menuItems.TryGetValue(item, out var menuItem))
                {
                    menuItem = new AMenuItem();
                    _menuItems[item] = menuItem;
                }
                // Only the title is copied here. Xamarin.Forms also sets each menu item's icon,
                // its enabled state and a click handler that activates the ToolbarItem.
                menuItem.Title = item.Text;
                menu.Add(menuItem);
            }
        }

        IReadOnlyList<Page> INavigation.ModalStack => _modals;

        IReadOnlyList<Page> INavigation.NavigationStack => Array.Empty<Page>();

        Task INavigation.PushModalAsync(Page page) => ((INavigation)this).PushModalAsync(page, true);

        /// <summary>
        /// The animated flag is ignored, and the page is only appended to the modal list, so the
        /// returned task is already complete. Xamarin.Forms on Android adds the page's view and
        /// animates it in.
        /// </summary>
        Task INavigation.PushModalAsync(Page page, bool animated)
        {
            _modals.Add(page);
            return Task.CompletedTask;
        }

        Task<Page> INavigation.PopModalAsync() => ((INavigation)this).PopModalAsync(true);

        Task<Page> INavigation.PopModalAsync(bool animated)
        {
            var page = _modals.LastOrDefault();
            if (page != null)
            {
                _modals.RemoveAt(_modals.Count - 1);
            }
            return Task.FromResult(page);
        }

        void INavigation.InsertPageBefore(Page page, Page before) => throw NoNavigationPage();

        void INavigation.RemovePage(Page page) => throw NoNavigationPage();

        Task<Page> INavigation.PopAsync() => throw NoNavigationPage();

        Task<Page> INavigation.PopAsync(bool animated) => throw NoNavigationPage();

        Task INavigation.PopToRootAsync() => throw NoNavigationPage();

        Task INavigation.PopToRootAsync(bool animated) => throw NoNavigationPage();

        Task INavigation.PushAsync(Page page) => throw NoNavigationPage();

        Task INavigation.PushAsync(Page page, bool animated) => throw NoNavigationPage();

        private static Exception NoNavigationPage() => new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
    }
}
