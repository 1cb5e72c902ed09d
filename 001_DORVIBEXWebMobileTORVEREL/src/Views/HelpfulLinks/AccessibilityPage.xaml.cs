/*
 * Backs a Xamarin.Forms page whose layout is declared in XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.HelpfulLinks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccessibilityPage : ContentPage
    {
        public AccessibilityPage()
        {
            // Builds the controls declared in XAML; they exist only after this call returns.
            InitializeComponent();
        }
    }
}
