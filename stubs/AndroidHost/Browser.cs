// Stands in for the phone's screen and touch in the browser tab (Custom Tab): shows the sign-in page as
// text, posts the user name the user types and follows the redirects by hand back into the app.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.App;

namespace AndroidHost
{
    /// <summary>
    /// The page the browser tab shows: fetched with HttpClient (cookies kept, redirects followed by hand);
    /// a redirect to a non-web scheme leaves the browser through Phone.OpenFromBrowser.
    /// </summary>
    public sealed class Browser
    {
        readonly HttpClient _http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
        string _tabUrl;
        Uri _pageUrl;
        string _html;
        HttpStatusCode _status;

        /// <summary>Prints the tab's page, loading it first when the tab's URL is new; false when the load left the browser.</summary>
        public bool Print(string tabUrl)
        {
            if (tabUrl != _tabUrl)
            {
                _tabUrl = tabUrl;
                if (!Go(new Uri(tabUrl), null))
                {
                    return false;
                }
            }
            Console.WriteLine($"=== Browser: {_pageUrl.GetLeftPart(UriPartial.Path)}{(_status == HttpStatusCode.OK ? "" : $" ({(int)_status})")} ===");
            var error = Regex.Match(_html, "<p class=\"error\">(.*?)</p>", RegexOptions.Singleline);
            var body = Regex.Replace(_html, "<(head|script|style)[^>]*>.*?</\\1>|<p class=\"error\">.*?</p>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            body = Regex.Replace(body, "<h\\d[^>]*>(.*?)</h\\d>", "\n[heading] $1\n", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            body = Regex.Replace(body, "<(br|/p|/div|/li|/label|/tr|/form|/button|/title)[^>]*>", "\n", RegexOptions.IgnoreCase);
            foreach (var line in Regex.Replace(body, "<[^>]*>", " ").Split('\n').Select(l => Screen.Text(WebUtility.HtmlDecode(l))).Where(l => l.Length > 0))
            {
                Console.WriteLine("     " + line);
            }
            if (error.Success)
            {
                Console.WriteLine("     [error] " + Screen.Text(WebUtility.HtmlDecode(Regex.Replace(error.Groups[1].Value, "<[^>]*>", ""))));
            }
            if (Inputs().Any(i => i.Name == "username"))
            {
                Console.WriteLine("  1. [entry] username: \"\"   (type the user name as a line; back leaves without signing in)");
            }
            return true;
        }

        /// <summary>The user typed a user name: posts the page's form with its hidden inputs.</summary>
        public void SignIn(string userName)
        {
            var form = Regex.Match(_html ?? "", "<form[^>]*>", RegexOptions.IgnoreCase);
            if (!form.Success)
            {
                throw new InvalidOperationException("this page has no form");
            }
            var action = Attributes(form.Value).GetValueOrDefault("action", "");
            var fields = Inputs().Where(i => i.Type == "hidden").Select(i => new KeyValuePair<string, string>(i.Name, i.Value))
                .Append(new KeyValuePair<string, string>("username", userName));
            Go(new Uri(_pageUrl, WebUtility.HtmlDecode(action)), new FormUrlEncodedContent(fields));
        }

        /// <summary>The tab was closed (back): forget its page.</summary>
        public void Close()
        {
            _tabUrl = null;
            _html = null;
        }

        /// <summary>Loads a page (a POST when a form is given), following redirects; false when a redirect left the browser.</summary>
        bool Go(Uri uri, HttpContent form)
        {
            for (int hop = 0; hop < 20; hop++)
            {
                using var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, uri) { Content = form };
                using var response = Task.Run(() => _http.SendAsync(request)).GetAwaiter().GetResult();
                if ((int)response.StatusCode / 100 == 3 && response.Headers.Location != null)
                {
                    var location = response.Headers.Location;
                    var next = new Uri(uri, location);
                    if (next.Scheme != Uri.UriSchemeHttp && next.Scheme != Uri.UriSchemeHttps)
                    {
                        // The app's redirect URI as the server wrote it (Uri would add a '/' after the host).
                        var url = location.IsAbsoluteUri ? location.OriginalString : next.ToString();
                        Close();
                        Phone.Post(() => Phone.OpenFromBrowser(url));
                        return false;
                    }
                    uri = next;
                    form = null;
                    continue;
                }
                _pageUrl = uri;
                _status = response.StatusCode;
                _html = Task.Run(() => response.Content.ReadAsStringAsync()).GetAwaiter().GetResult();
                return true;
            }
            throw new InvalidOperationException("too many redirects");
        }

        IEnumerable<(string Name, string Type, string Value)> Inputs() =>
            Regex.Matches(_html ?? "", "<input[^>]*>", RegexOptions.IgnoreCase).Select(m => Attributes(m.Value))
                .Select(a => (a.GetValueOrDefault("name", ""), a.GetValueOrDefault("type", "text").ToLowerInvariant(), WebUtility.HtmlDecode(a.GetValueOrDefault("value", ""))));

        static Dictionary<string, string> Attributes(string tag) =>
            Regex.Matches(tag, "([\\w-]+)\\s*=\\s*(?:\"([^\"]*)\"|'([^']*)')").GroupBy(m => m.Groups[1].Value.ToLowerInvariant())
                .ToDictionary(g => g.Key, g => g.First().Groups[2].Success ? g.First().Groups[2].Value : g.First().Groups[3].Value);
    }
}
