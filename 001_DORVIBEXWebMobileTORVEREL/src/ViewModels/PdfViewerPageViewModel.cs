/*
 * Fetches a PDF's bytes from a viewer service, writes them to a fixed file in local app data, and
 * exposes the file's path as Uri for the page to display. Work starts on each navigation to the
 * page. IsDoneLoading stays false until the path is set, so the page can hold off showing the
 * document.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Linq;
using DORVIBEX.Web.Mobile.TORVEREL.Services;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels
{
    public class PdfViewerPageViewModel : ViewModelBase
    {
        private string _uri;
        private IPdfViewerService _pdfService;
        private IFileService _fileService;
        /// <summary>
        /// The same name is used for every document this page shows.
        /// </summary>
        private const string FILE_NAME = "pdf_viewer_file.pdf";

        public PdfViewerPageViewModel(
            INavigationService navigationService,
            IPageDialogService dialogService,
            IAppStateService appStateService,
            IPdfViewerService pdfService,
            IFileService fileService) : base(navigationService, dialogService, appStateService)
        {
            Title = "Document";
            _pdfService = pdfService;
            _fileService = fileService;
        }

        public string Uri
        {
            get => _uri;
            set => SetProperty(ref _uri, value);
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                // The title comes from the service and replaces the constructor's default.
                Title = _pdfService.Title;
                IsBusy = true;
                IsDoneLoading = false;

                byte[] fileBytes = await _pdfService.GetPdf();

                if (fileBytes == null || fileBytes.Length == 0)
                {
                    await DialogService.DisplayAlertAsync(null, "No document available at this time. Please check later.", "Ok");
                    // Nothing is saved: the previous document's file stays as it was.
                    CloseModalCommand.Execute();
                    return;
                }

                await _fileService.SaveFileAsync(FILE_NAME, fileBytes, Environment.SpecialFolder.LocalApplicationData);
                // First() throws when no path is returned. The catch below then reports the error,
                // and IsDoneLoading stays false.
                Uri = _fileService.GetFilePathsInDirectory(FILE_NAME, Environment.SpecialFolder.LocalApplicationData).First();
                IsDoneLoading = true;
            }
            catch (Exception ex)
            {
                await HandleExceptionAsync(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
