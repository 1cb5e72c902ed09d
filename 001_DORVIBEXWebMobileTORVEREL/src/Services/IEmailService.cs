/*
 * Sends one email with a subject and body to a list of addresses.
 */
using System.Threading.Tasks;
using System.Collections.Generic;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public interface IEmailService
    {
        Task SendEmailAsync(string subject, string body, List<string> addressses);
    }
}
