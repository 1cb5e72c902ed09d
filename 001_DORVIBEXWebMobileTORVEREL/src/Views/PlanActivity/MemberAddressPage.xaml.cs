/*
 * Code-behind for a Xamarin.Forms page whose layout is defined in compiled XAML; the constructor
 * only loads that markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.PlanActivity
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MemberAddressPage : ContentPage
    {
        public MemberAddressPage()
        {
            try
            { 
                // Builds the controls declared in the page's XAML; any exception it throws is
                // passed on to the caller.
                InitializeComponent();
            }
            catch (System.Exception exception)
            { 
                throw exception;
            }
        }
    }
}
