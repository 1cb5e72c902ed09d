/*
 * Shows main content with a popup overlay on top, both placed into named elements of the XAML. The
 * IsPopupVisible bindable property is two-way, and its change callback shows or hides the overlay
 * element found by name.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.Web.Mobile.TORVEREL.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Popup : ContentView
    {

        public static readonly BindableProperty IsPopupVisibleProperty =
            BindableProperty.Create(nameof(IsPopupVisible), typeof(bool), typeof(Popup), default(bool), BindingMode.TwoWay, propertyChanged: IsVisibilityChanged);

        /// <summary>
        /// Forwards to the Content of the XAML element named mainContent, so the value is stored
        /// there and not in a bindable property.
        /// </summary>
        public View MainContent
        {
            get => mainContent.Content;
            set => mainContent.Content = value;
        }

        public View PopupContent
        {
            get => popupContent.Content;
            set => popupContent.Content = value;
        }

        public bool IsPopupVisible
        {
            get { return (bool)GetValue(IsPopupVisibleProperty); }
            set { SetValue(IsPopupVisibleProperty, value); }
        }

        private static void IsVisibilityChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Looks up the overlay by its XAML name on each change and sets its IsVisible to match
            // the new bool value.
            var overlay = (bindable as Popup).FindByName("popupOverlay") as ContentView;
            overlay.IsVisible = (bool)newValue;
        }

        public Popup()
        {
            InitializeComponent();
        }
    }
}
