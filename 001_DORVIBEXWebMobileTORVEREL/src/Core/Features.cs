namespace DORVIBEX.Web.Mobile.TORVEREL.Core
{
    /// <summary>
    /// The feature flags of the app, as the flags service sends them
    /// (e.g. {"epmp":false,"mobileChat":"Enabled"}).
    /// </summary>
    public class Features
    {
        /// <summary>
        /// True sends contact information and communication preferences through the EPMP sign-on
        /// instead of the in-app screens.
        /// </summary>
        public bool Epmp { get; set; }

        /// <summary>
        /// "Disabled" hides the chat, "HighVolume" says chat is unavailable; any other value opens it.
        /// </summary>
        public string MobileChat { get; set; }
    }
}
