/*
 * Lists the actions a menu item can take, with explicit values 0–2.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public enum MenuItemAction
    {
        NavigateToPage = 0,
        OpenBrowser = 1,
        CustomAction = 2
    }

}
