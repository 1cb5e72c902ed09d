/*
 * Code-behind for a Xamarin.Forms page whose constructor only builds the page from its XAML
 * markup.
 */
using System;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels;
using Xamarin.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.PlanActivity
{
    public partial class ClaimsDetailPage : ContentPage
    {
        public ClaimsDetailPage()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                // Any exception from loading the XAML reaches the caller, so no page object is
                // created.
                throw ex;
            }
        }
    }
}
