/*
 * Builds the PDF viewer page and, when the IPdfViewerService resolved from the Prism container
 * reports modal use, adds a close toolbar button that runs the view model's CloseModalCommand.
 */
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.Shared
{
    public partial class PdfViewerPage : ContentPage
    {
        public PdfViewerPage()
        {
            InitializeComponent ();
            var service = (Prism.PrismApplicationBase.Current.Container.Resolve(typeof(IPdfViewerService)) as IPdfViewerService);
            // The command is read once here rather than bound, so the button uses whatever
            // ViewModelBase is the BindingContext at this point in construction.
            if (service.UseModal)
            {
                //Add close button
                var toolbarItem = new ToolbarItem
                {
                    Icon = "ic_close.png",
                    Command = (BindingContext as ViewModelBase).CloseModalCommand
                };
                this.ToolbarItems.Add(toolbarItem);

            }
        }
    }
}
