using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;

namespace DORVIBEX.Web.Mobile.TORVEREL.Droid.Components
{
    /// <summary>
    /// A badge (a filled circle with a short text) drawn in the top-right corner of a menu item's
    /// icon, as a layer over the icon.
    /// </summary>
    public class BadgeDrawable : Drawable
    {
        /// <summary>
        /// Id of the badge's layer in the item's LayerDrawable.
        /// </summary>
        private const int BadgeLayerId = 1;
        private const float TextSize = 30f;

        private readonly Paint _badgePaint = new Paint { AntiAlias = true };
        private readonly Paint _textPaint = new Paint { AntiAlias = true, TextSize = TextSize, TextAlign = Paint.Align.Center };
        private string _text = string.Empty;

        /// <summary>
        /// Shows the text as a badge on the item's icon; a later call on the same item replaces the
        /// text and colours.
        /// </summary>
        public static void SetBadgeText(Context context, IMenuItem item, string text, Color backgroundColor, Color textColor)
        {
            if (item == null)
            {
                return;
            }

            var badge = (item.Icon as LayerDrawable)?.FindDrawableByLayerId(BadgeLayerId) as BadgeDrawable;
            if (badge == null)
            {
                badge = new BadgeDrawable();
                var layers = item.Icon == null
                    ? new LayerDrawable(new Drawable[] { badge })
                    : new LayerDrawable(new Drawable[] { item.Icon, badge });
                layers.SetId(layers.NumberOfLayers - 1, BadgeLayerId);
                item.SetIcon(layers);
            }

            badge._badgePaint.Color = backgroundColor;
            badge._textPaint.Color = textColor;
            badge._text = text ?? string.Empty;
            badge.InvalidateSelf();
        }

        public override void Draw(Canvas canvas)
        {
            if (string.IsNullOrEmpty(_text))
            {
                return;
            }

            var radius = Math.Max(Bounds.Width(), Bounds.Height()) / 4f;
            var centerX = Bounds.Right - radius;
            var centerY = Bounds.Top + radius;

            canvas.DrawCircle(centerX, centerY, radius, _badgePaint);
            canvas.DrawText(_text, centerX, centerY + TextSize / 3f, _textPaint);
        }
    }
}
