/*
 * Code-behind for a Xamarin.Forms settings page that loads its XAML and clears the list's
 * selection whenever the page is shown.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Prism.Mvvm;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.ProfileSettings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyProfileSettingsPage : ContentPage
    {
        public MyProfileSettingsPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clearing on every appearance lets the same row be selected again after returning.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Deselect Menu Selection
            settingsLV.SelectedItem = null;
        }
    }
}
