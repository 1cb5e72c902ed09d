/*
 * Reads and writes typed settings by key. If defaultValue is omitted, it is default(T): null for
 * reference types and zero for numbers.
 */
using System.Threading.Tasks;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public interface IAppSettingsService
    {
        Task<T> GetSettingAsync<T>(string key, T defaultValue = default(T));
        Task SaveSettingAsync<T>(string key, T value);
    }
}
