// Stand-in for Prism.Forms (not served by any package registry): alerts and action sheets shown on the
// current page.
using System;
using System.Threading.Tasks;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Services
{
    public interface IPageDialogService
    {
        Task DisplayAlertAsync(string title, string message, string cancelButton);

        Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton);

        Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons);
    }

    /// <summary>
    /// Goes through Page.DisplayAlert / DisplayActionSheet of the page shown (the top modal page,
    /// else the NavigationPage's current page, else the Detail, else MainPage); the platform answers.
    /// </summary>
    internal class PageDialogService : IPageDialogService
    {
        public Task DisplayAlertAsync(string title, string message, string cancelButton)
        {
            return CurrentPage.DisplayAlert(title, message, cancelButton);
        }

        public Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton)
        {
            return CurrentPage.DisplayAlert(title, message, acceptButton, cancelButton);
        }

        public Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons)
        {
            return CurrentPage.DisplayActionSheet(title, cancelButton, destroyButton, otherButtons);
        }

        private static Page CurrentPage => PageNavigationService.GetCurrentPage()
            ?? throw new InvalidOperationException("No page is shown to display a dialog on.");
    }
}
