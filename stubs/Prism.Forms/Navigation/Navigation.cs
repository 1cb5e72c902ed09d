// Stand-in for Prism.Forms (not served by any package registry): the navigation contracts view
// models use (navigation service, parameters, result, and the callbacks pages get).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Prism.Navigation
{
    /// <summary>
    /// Navigates by URI: "/A/B" replaces everything shown, "A" or "NavigationPage/A" goes on from the
    /// page the service belongs to.
    /// </summary>
    public interface INavigationService
    {
        /// <summary>
        /// Never throws for a failed navigation: the result carries the exception.
        /// </summary>
        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true);

        Task<INavigationResult> GoBackAsync(INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true);

        Task<INavigationResult> GoBackToRootAsync(INavigationParameters parameters = null);
    }

    public static class INavigationServiceExtensions
    {
        /// <summary>
        /// The absolute path of what is shown now, e.g. "/MainPage/NavigationPage/HomePage": the
        /// application's MainPage, down through Detail and each NavigationPage's stack, then each
        /// modal page. Pages are named as registered for navigation.
        /// </summary>
        public static string GetNavigationUriPath(this INavigationService navigationService)
        {
            return PageNavigationService.GetCurrentPath();
        }
    }

    public interface INavigationResult
    {
        bool Success { get; }

        Exception Exception { get; }
    }

    internal class NavigationResult : INavigationResult
    {
        public bool Success { get; set; }

        public Exception Exception { get; set; }
    }

    /// <summary>
    /// Values handed from one page to the next (a key may be added more than once; the first wins).
    /// </summary>
    public interface INavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        object this[string key] { get; }

        void Add(string key, object value);

        bool ContainsKey(string key);

        T GetValue<T>(string key);

        bool TryGetValue<T>(string key, out T value);
    }

    public class NavigationParameters : INavigationParameters
    {
        private readonly List<KeyValuePair<string, object>> _entries = new List<KeyValuePair<string, object>>();

        public object this[string key] => TryGetValue(key, out object value) ? value : null;

        public void Add(string key, object value) => _entries.Add(new KeyValuePair<string, object>(key, value));

        public bool ContainsKey(string key) => _entries.Exists(e => e.Key == key);

        public T GetValue<T>(string key) => TryGetValue(key, out T value) ? value : default;

        /// <summary>
        /// Converts the stored value when it is not already a T (e.g. "5" from a URI query to int).
        /// </summary>
        public bool TryGetValue<T>(string key, out T value)
        {
            foreach (var entry in _entries)
            {
                if (entry.Key != key)
                    continue;

                var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                if (entry.Value is T typed)
                    value = typed;
                else if (entry.Value == null)
                    value = default;
                else if (type.IsEnum)
                    value = (T)Enum.Parse(type, entry.Value.ToString());
                else
                    value = (T)Convert.ChangeType(entry.Value, type, CultureInfo.InvariantCulture);
                return true;
            }

            value = default;
            return false;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// Called once on a page (or its view model) created by navigation, before it is shown.
    /// </summary>
    public interface IInitialize
    {
        void Initialize(INavigationParameters parameters);
    }

    /// <summary>
    /// Called on the page left and the page arrived at (pages and their view models).
    /// </summary>
    public interface INavigatedAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);

        void OnNavigatedTo(INavigationParameters parameters);
    }

    public interface INavigationAware : INavigatedAware
    {
    }
}
