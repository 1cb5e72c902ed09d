/*
 * Builds an SSO Uri from a key. The values dictionary is optional and defaults to null.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public interface ISsoService
    {
        Task<Uri> GetSsoUrl(string ssoKey, IDictionary<string, string> values = null);
    }
}
