/*
 * Lists the slide-up panel modes. Their values are 0, 40 and 85, not ordinals, so an int cast
 * yields those numbers.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public enum SlideUpModesEnum
    {
        Closed = 0,
        HalfOpen = 40,
        FullOpen = 85
    }

}
