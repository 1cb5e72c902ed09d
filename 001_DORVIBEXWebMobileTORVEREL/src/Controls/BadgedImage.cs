/*
 * Defines the corner positions a badge can take, and async hooks that animate a badge view in and
 * out.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.Controls
{
    public enum BadgePosition { TopLeft, TopRight, BottomLeft, BottomRight };

    public interface IBadgeAnimation
    {
        Task OnAppearing(View badgeView);
        Task OnDisappering(View badgeView);
    }
}
