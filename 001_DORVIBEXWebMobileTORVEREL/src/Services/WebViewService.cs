using System;
using System.Threading.Tasks;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    /// <summary>
    /// Hands the web view page its title and the source of its address, set by the page that
    /// opens it.
    /// </summary>
    public class WebViewService : IWebViewService
    {
        public string Title { get; set; }

        /// <summary>
        /// Resolved by the web view page when it appears.
        /// </summary>
        public Func<Task<string>> GetUrlAsync { get; set; }
    }
}
