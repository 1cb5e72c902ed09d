/*
 * Code-behind for a Xamarin.Forms page whose content comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.Notifications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationsEnrollmentPage : ContentPage
    {
        public NotificationsEnrollmentPage()
        {
            // Builds the XAML-defined controls, so it must run before anything touches them.
            InitializeComponent();
        }
    }
}
