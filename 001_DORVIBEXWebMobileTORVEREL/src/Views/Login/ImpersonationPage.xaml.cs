/*
 * Code-behind that only loads the impersonation page's XAML-defined layout and bindings.
 */
using DORVIBEX.Web.Mobile.TORVEREL.Core;
using Xamarin.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.Login
{
    public partial class ImpersonationPage
    {
        public ImpersonationPage()
        {
            InitializeComponent();
        }
    }
}
