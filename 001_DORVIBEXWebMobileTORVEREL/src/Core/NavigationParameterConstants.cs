namespace DORVIBEX.Web.Mobile.TORVEREL.Core
{
    /// <summary>
    /// Keys of navigation parameters shared between pages.
    /// </summary>
    public static class NavigationParameterConstants
    {
        /// <summary>
        /// bool: whether the member verification page prefills its fields.
        /// </summary>
        public const string PrepopulateData = "PrepopulateData";
    }
}
