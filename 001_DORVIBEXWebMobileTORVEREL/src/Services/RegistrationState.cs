/*
 * Keeps a pending registration username in SecureStorage under the register_username key; the
 * value is taken from a URL query, read back later and removed. The Try methods turn any exception
 * into the shared false, empty-string result instead of throwing.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public static class RegistrationState
    {
        private static readonly Tuple<bool,string> Empty = new Tuple<bool, string>(false, string.Empty);

        public static async Task<Tuple<bool,string>> TrySetRegisterUsername(string url)
        {
            try
            {
                if(!string.IsNullOrEmpty(url))
                {
                    var query = new Core.UrlEncodingParser(url);
                    var value = query["register_username"];
                    if(!string.IsNullOrEmpty(value))
                    {
                        await SecureStorage.SetAsync("register_username", value);
                        return new Tuple<bool,string>(true, value);
                    }
                }
                return Empty;
            }
            catch
            {
                return Empty;
            }
        }

        public static async Task<Tuple<bool,string>> TryGetRegisterUsername()
        {
            try
            {
                var value = await SecureStorage.GetAsync("register_username");
                // Success means a non-empty stored value. When nothing is stored, the flag is
                // false and the value can be null or empty.
                return new Tuple<bool, string>(!string.IsNullOrEmpty(value), value);
            }
            catch
            {
                return Empty;
            }
        }

        public static bool RemoveUsername()
        {
            // This call has no try block, so SecureStorage errors reach the caller; it returns
            // whatever SecureStorage.Remove reports.
            return SecureStorage.Remove("register_username");
        }
    }
}
