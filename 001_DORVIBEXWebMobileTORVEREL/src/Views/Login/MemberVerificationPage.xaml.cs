/*
 * Builds the page from its XAML, then slides two ID card images in from 250 units right over one
 * second with a bounce.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MemberVerificationPage : ContentPage
    {
        public MemberVerificationPage()
        {
            InitializeComponent();
            // Sets the offset first so the animation has a start point. TranslateTo is not
            // awaited, so both images move at the same time.
            MemberIdCardImage.TranslationX = 250;
            MemberIdCardImage.TranslateTo(0, 0, 1000, Easing.BounceOut);
            MedicaidIdCardImage.TranslationX = 250;
            MedicaidIdCardImage.TranslateTo(0, 0, 1000, Easing.BounceOut);
        }
    }
}
