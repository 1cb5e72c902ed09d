// Stand-in for Prism.Forms (not served by any package registry): splits navigation URIs for the
// navigation service.
using System;
using Prism.Navigation;

namespace Prism.Common
{
    /// <summary>
    /// "/MainPage/NavigationPage/HomePage?id=5": absolute when it starts with "/", one page per
    /// segment, each segment may carry a query whose values are added to that page's parameters.
    /// </summary>
    public static class UriParsingHelper
    {
        public static bool IsAbsolute(string uri) => uri.StartsWith("/");

        public static string[] GetSegments(string uri) => uri.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

        public static string GetSegmentName(string segment) => segment.Split('?')[0];

        /// <summary>
        /// The segment's query values followed by the parameters given to the navigation.
        /// </summary>
        public static INavigationParameters GetSegmentParameters(string segment, INavigationParameters parameters)
        {
            var queryStart = segment.IndexOf('?');
            if (queryStart < 0)
                return parameters;

            var result = new NavigationParameters();
            foreach (var pair in segment.Substring(queryStart + 1).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                result.Add(Uri.UnescapeDataString(parts[0]), parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : null);
            }
            foreach (var parameter in parameters)
                result.Add(parameter.Key, parameter.Value);
            return result;
        }
    }
}
