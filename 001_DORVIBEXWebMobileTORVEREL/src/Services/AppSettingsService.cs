/*
 * Keeps typed settings in the Xamarin.Forms application's Properties dictionary and asks the app
 * to persist it after each write. Reads convert the stored value to the requested type. A missing
 * key returns the caller's default.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public class AppSettingsService : IAppSettingsService
    {
        public async Task<T> GetSettingAsync<T>(string key, T defaultValue = default)
        {
            if (Application.Current.Properties.ContainsKey(key))
            {
                // Convert.ChangeType throws when the stored value cannot become T. Only a missing
                // key falls back to defaultValue.
                return (T)Convert.ChangeType(Application.Current.Properties[key], typeof(T));
            }
            else
            {
                return defaultValue;
            }
        }

        public async Task SaveSettingAsync<T>(string key, T value)
        {
            if (Application.Current.Properties.ContainsKey(key))
            {
                Application.Current.Properties[key] = value;                
            }
            else
            {
                Application.Current.Properties.Add(key, value);
            }

            Application.Current.SavePropertiesAsync();
        }
    }
}
