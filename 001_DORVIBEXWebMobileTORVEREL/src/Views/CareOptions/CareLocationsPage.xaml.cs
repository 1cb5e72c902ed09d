/*
 * Code-behind for a page that shows care locations on a map and in a list. The constructor hands
 * the map control to the view model. Pin info-window taps ask the view model for directions, while
 * search-bar focus and page appearance open or close a slide-up panel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using System;
using DORVIBEX.Web.Mobile.TORVEREL.Core;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels.CareOptions;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using DORVIBEX.Web.Mobile.TORVEREL.Controls;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.CareOptions
{
    public partial class CareLocationsPage : ContentPage
    {
        private CareLocationsPageViewModel _vm;

        public CareLocationsPage()
        {
            try
            {
                InitializeComponent();
                // Relies on the XAML setting a CareLocationsPageViewModel as BindingContext;
                // otherwise _vm is null and the next line throws.
                _vm = BindingContext as CareLocationsPageViewModel;
                _vm.CareLocationsMap = LocationsMap;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void LocationListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Clearing the selection lets the same row be tapped again.
            LocationListView.SelectedItem = null;
        }

        protected async void OnPinInfoWindowClicked(object sender, EventArgs e)
        {
            // The pin's BindingContext must be a CareLocation, or null is passed on.
            CareLocation location = ((Pin)sender).BindingContext as CareLocation;
            await _vm.GetDirectionsAsync(location);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Every return to the page starts with the panel closed.
            slideUpPanel.OpenMode = SlideUpModesEnum.Closed;
        }

        protected void OnSearchBarFocus(object sender, EventArgs e)
        {
            slideUpPanel.OpenMode = SlideUpModesEnum.FullOpen;
        }

        protected void OnSearchButtonPressed(object sender, EventArgs e)
        {
            slideUpPanel.OpenMode = SlideUpModesEnum.Closed;
        }
    }
}
