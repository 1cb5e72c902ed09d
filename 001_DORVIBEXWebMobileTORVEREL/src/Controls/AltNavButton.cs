namespace DORVIBEX.Web.Mobile.TORVEREL.Controls
{
    /// <summary>
    /// The navigation tile used where a page offers a secondary destination: an icon, a description and
    /// a command, as NavigationButton shows them.
    /// </summary>
    public class AltNavButton : NavigationButton
    {
    }
}
