using System.Collections.Generic;

namespace DORVIBEX.Web.Mobile.TORVEREL.Core
{
    /// <summary>
    /// App-wide constants: ignored exceptions, colours, EPMP alert mappings and the sign-in client.
    /// </summary>
    public static class AppConstants
    {
        /// <summary>
        /// Exceptions that are logged but never shown to the user.
        /// </summary>
        public static class ExceptionsToIgnore
        {
            /// <summary>
            /// Full type names, matched exactly (ignoring case): an explicit cancellation is not an
            /// error to report. Timeouts (TaskCanceledException) are still shown.
            /// </summary>
            public static readonly IReadOnlyList<string> Types = new[]
            {
                "System.OperationCanceledException",
            };
        }

        public static class Colors
        {
            /// <summary>
            /// The app's primary blue (#002f87, PrimaryBlueColor in App.xaml), for browser toolbars.
            /// </summary>
            public static readonly System.Drawing.Color Toolbar = System.Drawing.Color.FromArgb(0x00, 0x2f, 0x87);
        }

        public static class Sso
        {
            public static class Epmp
            {
                /// <summary>
                /// EpmpAlert.Type values (matched ignoring case) counted on each profile menu badge.
                /// </summary>
                public static class AlertTypeMappings
                {
                    public static readonly IReadOnlyList<string> ContactInformation = new[] { "Email", "Phone", "Address" };
                    public static readonly IReadOnlyList<string> CommunicationPreferences = new[] { "CommunicationPreferences", "PaperlessEnrollment" };
                }
            }
        }

        /// <summary>
        /// OpenID Connect client of the member sign-in.
        /// </summary>
        public static class Identity
        {
            public const string Authority = "https://identity.healthplan.example";
            public const string ClientId = "torverel-mobile";
            public const string RedirectUri = "torverel://callback";
            public const string Scope = "openid profile email phone offline_access";
        }
    }
}
