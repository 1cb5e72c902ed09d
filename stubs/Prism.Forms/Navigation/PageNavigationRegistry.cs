// Stand-in for Prism.Forms (not served by any package registry): the table of pages registered for
// navigation (name -> page type -> view model type).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Prism.Navigation
{
    /// <summary>
    /// Filled by RegisterForNavigation; read by the navigation service and ViewModelLocator.
    /// </summary>
    internal static class PageNavigationRegistry
    {
        private static readonly Dictionary<string, Type> _pageTypes = new Dictionary<string, Type>();
        private static readonly Dictionary<Type, string> _pageNames = new Dictionary<Type, string>();
        private static readonly Dictionary<Type, Type> _viewModelTypes = new Dictionary<Type, Type>();

        internal static void Register(string name, Type pageType, Type viewModelType)
        {
            _pageTypes[name] = pageType;
            _pageNames[pageType] = name;
            if (viewModelType != null)
                _viewModelTypes[pageType] = viewModelType;
        }

        internal static Type GetPageType(string name) => _pageTypes.TryGetValue(name, out var type) ? type : null;

        /// <summary>
        /// The name the page type was registered under, else its class name.
        /// </summary>
        internal static string GetPageName(Type pageType) => _pageNames.TryGetValue(pageType, out var name) ? name : pageType.Name;

        /// <summary>
        /// The registered view model, else Prism's naming convention: "X.Views.YPage" has the view
        /// model "X.ViewModels.YPageViewModel" in the same assembly; null when there is none.
        /// </summary>
        internal static Type GetViewModelType(Type viewType)
        {
            if (_viewModelTypes.TryGetValue(viewType, out var viewModelType))
                return viewModelType;

            var name = viewType.FullName.Replace(".Views.", ".ViewModels.");
            return viewType.GetTypeInfo().Assembly.GetType(name + (name.EndsWith("View") ? "Model" : "ViewModel"));
        }
    }
}
