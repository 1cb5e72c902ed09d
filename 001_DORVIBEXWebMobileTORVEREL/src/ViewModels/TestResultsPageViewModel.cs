/*
 * Loads the selected member's test results into an observable list, latest Dttm first, and opens
 * scanned results in a PDF viewer. Loading runs from the constructor and when
 * OnSelectedMemberChange is invoked, after connectivity and dependent-access checks; an empty
 * result alerts and navigates back. Selecting a scanned result stores it and configures the shared
 * PDF viewer service with a title, a modal flag and GetScannedDoc as its content source. It then
 * navigates to the viewer page, which fetches the bytes through that delegate.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using DORVIBEX.Web.Mobile.TORVEREL.Services;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels
{
    public class TestResultsPageViewModel : ViewModelBase
    {
        #region Services

        private IHealthRecordService _healthRecordService;
        private IPdfViewerService _pdfService;

        #endregion

        #region Constructor

        public TestResultsPageViewModel(INavigationService navigationService
            , IPageDialogService dialogService
            , IAppStateService appStateService
            , IHealthRecordService healthRecordService
            , IPdfViewerService pdfService)
            : base(navigationService, dialogService, appStateService)
        {
            Title = "Test Results";

            _healthRecordService = healthRecordService;
            _pdfService = pdfService;

            TestResults = new ObservableCollection<TestResult>();

            GetTestResultsCommand = new DelegateCommand(ExecuteGetTestResultsCommand);
            TestResultSelectedCommand = new DelegateCommand<TestResult>((TestResult result) => ExecuteTestResultSelectedCommand(result));

            OnSelectedMemberChange = () =>
            {
                ExecuteGetTestResultsCommand();
            };

            // The first load starts here without being awaited; later loads come through
            // OnSelectedMemberChange or GetTestResultsCommand.
            ExecuteGetTestResultsCommand();
        }

        #endregion

        #region Properties

        public ObservableCollection<TestResult> TestResults { get; set; }

        #endregion

        #region Commands

        private async Task GetTestResults()
        {
            TestResults.Clear();

            // The fixed value 730 is passed with the member's Mrn; SelectedMember must be set
            // before this runs.
            var info = await _healthRecordService.GetTestResultsAsync(AppStateService.SelectedMember.Mrn, 730);

            // Descending Dttm order puts the most recent result at the top of the list.
            foreach (var t in info.OrderByDescending(o => o.Dttm))
            {
                TestResults.Add(t);
            }
        }

        private async void ExecuteGetTestResultsCommand()
        {
            try
            {
                IsBusy = true;
                IsDoneLoading = false;

                await CheckConnectivityAsync();

                var canViewInfot = await VerifyAccessToDependentInfoAsync();
                if (canViewInfot == false)
                    return;
                else
                {

                    await GetTestResults();

                    if (TestResults.Count == 0)
                    {
                        await DialogService.DisplayAlertAsync("No Test Results"
                                                        , "No Test Results found at this time."
                                                        , "OK");

                        await NavigationService.GoBackAsync();
                    }

                    IsDoneLoading = true;
                }
            }
            catch (Exception ex)
            {
                await HandleExceptionAsync(ex, true);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private void ExecuteTestResultSelectedCommand(TestResult testResult)
        {
            // Selecting a result that is not scanned does nothing.
            if (testResult.IsScannedReuslt)
            {
                // _selectedResult must be set before the viewer opens, because GetScannedDoc reads
                // it only when the viewer calls the GetPdf delegate.
                _selectedResult = testResult;
                _pdfService.Title = "Test Result";
                _pdfService.GetPdf = GetScannedDoc;
                _pdfService.UseModal = true;
                Navigate("NavigationPage/PdfViewerPage", true);
            }


        }

        private async Task<byte[]> GetScannedDoc()
        {
            // Fetches by the selected result's AccessionNumber and returns only the file bytes of
            // the returned model.
            var model = await _healthRecordService.GetScannedDocumentAsync(_selectedResult.AccessionNumber);

            return model.FileContent;
        }

        public DelegateCommand GetTestResultsCommand { get; }
        public DelegateCommand<TestResult> TestResultSelectedCommand { get; }

        #endregion

        #region Fields

        private TestResult _selectedResult;

        #endregion
    }
}
