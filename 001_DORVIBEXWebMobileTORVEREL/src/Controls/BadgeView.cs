/*
 * Wraps a caller's view with a count badge drawn over its right edge. Every styling property
 * funnels into UpdateBadge, which copies the current values onto one private Label inside one
 * private Frame. Those two are built once in the constructor and only restyled afterwards. Content
 * takes a separate path: OnContentChanged swaps it in the Grid's Children, so the badge is never
 * rebuilt when the wrapped view changes.
 */
using Xamarin.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.Controls
{
    /// <summary>
    /// Shows Content with a small rounded badge at its right end holding Text. BackgroundColor is
    /// the badge's colour, not the view's. The badge hides itself while Text is empty or "0".
    /// </summary>
    [ContentProperty(nameof(Content))]
    public class BadgeView : Grid
    {
        /// <summary>
        /// Changing Content does not restyle the badge; it only moves views in Children through
        /// OnContentChanged.
        /// </summary>
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(
            nameof(Content), typeof(View), typeof(BadgeView), null, propertyChanged: OnContentChanged);

        /// <summary>
        /// Any change to Text runs UpdateBadge, which sets the new text and also decides again
        /// whether the badge is visible.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(
            nameof(Text), typeof(string), typeof(BadgeView), null, propertyChanged: (b, o, n) => ((BadgeView)b).UpdateBadge());

        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(
            nameof(TextColor), typeof(Color), typeof(BadgeView), Color.White, propertyChanged: (b, o, n) => ((BadgeView)b).UpdateBadge());

        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(
            nameof(FontSize), typeof(double), typeof(BadgeView), 10d, propertyChanged: (b, o, n) => ((BadgeView)b).UpdateBadge());

        public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create(
            nameof(FontAttributes), typeof(FontAttributes), typeof(BadgeView), FontAttributes.None, propertyChanged: (b, o, n) => ((BadgeView)b).UpdateBadge());

        /// <summary>
        /// Hides VisualElement.BackgroundColor so the colour paints the badge only.
        /// </summary>
        public new static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(
            nameof(BackgroundColor), typeof(Color), typeof(BadgeView), Color.Red, propertyChanged: (b, o, n) => ((BadgeView)b).UpdateBadge());

        /// <summary>
        /// Created once in the constructor and never replaced; UpdateBadge only changes its
        /// properties.
        /// </summary>
        private readonly Label _badgeLabel;
        /// <summary>
        /// Holds _badgeLabel as its only content; its own BackgroundColor is where the badge colour
        /// is applied.
        /// </summary>
        private readonly Frame _badge;

        public BadgeView()
        {
            _badgeLabel = new Label { HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };
            // With End and Center options the frame sizes to its text instead of filling the cell,
            // and the 10-unit right margin keeps it off the edge of the content.
            _badge = new Frame
            {
                Content = _badgeLabel,
                CornerRadius = 10,
                HasShadow = false,
                Padding = new Thickness(6, 2),
                Margin = new Thickness(0, 0, 10, 0),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            // No row or column is set, so the badge and the later Content share the Grid's single
            // cell and overlap.
            Children.Add(_badge);
            // Applies the defaults at once: Text starts null, so the badge begins hidden, with
            // white 10-point text on red.
            UpdateBadge();
        }

        public View Content
        {
            get { return (View)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        /// <summary>
        /// Takes named sizes in XAML, e.g. "Micro".
        /// </summary>
        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        public FontAttributes FontAttributes
        {
            get { return (FontAttributes)GetValue(FontAttributesProperty); }
            set { SetValue(FontAttributesProperty, value); }
        }

        /// <summary>
        /// Because this uses new, code that sets BackgroundColor through a VisualElement or Grid
        /// reference reaches the Grid's own background, not the badge.
        /// </summary>
        public new Color BackgroundColor
        {
            get { return (Color)GetValue(BackgroundColorProperty); }
            set { SetValue(BackgroundColorProperty, value); }
        }

        /// <summary>
        /// The content sits under the badge, which stays the last child.
        /// </summary>
        private static void OnContentChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var badgeView = (BadgeView)bindable;
            // On the first assignment the old value is null and nothing is removed; assigning null
            // only removes the current view.
            if (oldValue is View oldView)
            {
                badgeView.Children.Remove(oldView);
            }
            if (newValue is View newView)
            {
                // Index 0 keeps the content below the badge in drawing order, however often
                // Content is replaced.
                badgeView.Children.Insert(0, newView);
            }
        }

        private void UpdateBadge()
        {
            _badgeLabel.Text = Text;
            _badgeLabel.TextColor = TextColor;
            _badgeLabel.FontSize = FontSize;
            _badgeLabel.FontAttributes = FontAttributes;
            _badge.BackgroundColor = BackgroundColor;
            // Only an exact "0" hides the badge: "3" and "00" both show it, and so does " ".
            _badge.IsVisible = !string.IsNullOrEmpty(Text) && Text != "0";
        }
    }
}
