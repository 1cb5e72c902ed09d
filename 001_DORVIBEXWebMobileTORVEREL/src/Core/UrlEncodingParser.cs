using System.Collections.Generic;
using Microsoft.AspNetCore.WebUtilities;

namespace DORVIBEX.Web.Mobile.TORVEREL.Core
{
    /// <summary>
    /// Reads the decoded values of a query string such as "?a=b&amp;c=d" (a whole URL also works).
    /// </summary>
    public class UrlEncodingParser
    {
        private readonly Dictionary<string, Microsoft.Extensions.Primitives.StringValues> _values;

        public UrlEncodingParser(string query)
        {
            query = query ?? string.Empty;
            var start = query.IndexOf('?');
            if (start >= 0)
            {
                query = query.Substring(start);
            }
            var fragment = query.IndexOf('#');
            if (fragment >= 0)
            {
                query = query.Substring(0, fragment);
            }
            _values = QueryHelpers.ParseQuery(query);
        }

        /// <summary>
        /// The key's value (names ignore case), or null when the key is missing.
        /// </summary>
        public string this[string key] => _values.TryGetValue(key, out var value) ? value.ToString() : null;
    }
}
