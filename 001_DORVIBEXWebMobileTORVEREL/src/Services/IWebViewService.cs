/*
 * Carries what a web view needs: a title and a delegate. The URL is fetched only when GetUrlAsync
 * is invoked.
 */
using System;
using System.Threading.Tasks;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public interface IWebViewService
    {
        string Title { get; set; }

        Func<Task<string>> GetUrlAsync { get; set; }
    }
}
