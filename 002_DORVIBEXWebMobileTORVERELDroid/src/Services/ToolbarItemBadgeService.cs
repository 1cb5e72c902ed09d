/*
 * Draws a text badge with colors on a Xamarin.Forms toolbar item. It finds the matching Android
 * menu item in the current activity's toolbar and passes it to BadgeDrawable. Registered with
 * DependencyService.
 */
using DORVIBEX.Web.Mobile.TORVEREL.Droid.Components;
using DORVIBEX.Web.Mobile.TORVEREL.Droid.Services;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Plugin.CurrentActivity;
using System;

[assembly: Dependency (typeof (ToolbarItemBadgeService))]
namespace DORVIBEX.Web.Mobile.TORVEREL.Droid.Services
{
    public class ToolbarItemBadgeService : IToolbarItemBadgeService
    {
        public void SetBadge(Page page, ToolbarItem item, string value, Color backgroundColor, Color textColor)
        {
            // Work on Android views must happen on the UI thread, so callers may call this from
            // any thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                // With no toolbar view, or a null or empty value, nothing changes.
                if (CrossCurrentActivity.Current.Activity.FindViewById(Resource.Id.toolbar) is Toolbar toolbar && !string.IsNullOrEmpty(value))
                {
                    // The item's position in page.ToolbarItems is used as the menu index, so the
                    // two are matched by order. The size check skips positions beyond the menu's
                    // current count.
                    var itemIndex = page.ToolbarItems.IndexOf(item);

                    if (toolbar.Menu.Size() > itemIndex)
                    {
                        var badgemenuitem = toolbar.Menu.GetItem(itemIndex);
                        BadgeDrawable.SetBadgeText(CrossCurrentActivity.Current.Activity, badgemenuitem, value, backgroundColor.ToAndroid(), textColor.ToAndroid());
                    }
                }
            });
        }
    }
}
