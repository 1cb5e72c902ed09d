/*
 * Opens the device's email composer through Xamarin.Essentials, filled with the given subject,
 * body and recipients.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Essentials;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public class EmailService : IEmailService
    {     
        public async Task SendEmailAsync(string subject, string body, List<string> addressses)
        {
            await Email.ComposeAsync(new EmailMessage
            {
                Subject = subject,
                Body = body,
                To = addressses
            });
        }
    }
}
