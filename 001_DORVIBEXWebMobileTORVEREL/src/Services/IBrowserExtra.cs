/*
 * Extends the OIDC client IBrowser with an InvokeAsync that takes BrowserOptions and a
 * cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using IdentityModel.OidcClient.Browser;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public interface IBrowserExtra : IBrowser
    {
        Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken);

    }
}
