/*
 * Code-behind for a Xamarin.Forms page with no logic beyond loading its XAML.
 */
using Prism.Navigation;
using Xamarin.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.HelpfulLinks
{
    public partial class RulesOfUsePage : ContentPage
    {

        public RulesOfUsePage()
        {
            InitializeComponent();
        }
    }
}
