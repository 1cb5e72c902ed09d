/*
 * Code-behind for a Xamarin.Forms page whose only work is building the layout declared in its
 * XAML.
 */
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels;
using Prism.Navigation;
using Xamarin.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.HealthRecords
{
    public partial class AllergensPage : ContentPage
    {
        public AllergensPage()
        {
            // Creates the elements defined in the page's XAML.
            InitializeComponent();
        }
    }
}
