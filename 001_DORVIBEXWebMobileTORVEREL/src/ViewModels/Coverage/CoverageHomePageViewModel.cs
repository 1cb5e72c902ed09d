/*
 * Coverage landing page that shows which coverage sections apply to the selected member and routes
 * to the copay pages or to a PDF viewer. HasMedical, HasDental and HasPharmacy are computed from
 * the member's products at construction and again whenever the selected member changes. Both
 * document commands configure the shared PDF viewer service with a title, a fetch delegate and
 * modal mode before navigating to PdfViewerPage. Because only the delegate is assigned, the
 * document bytes are fetched when GetPdf is invoked, not when the command runs.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using FFImageLoading.Svg.Forms;
using Prism.Navigation;
using Prism.Services;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels;
using Prism.Commands;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels.Coverage
{
    public class CoverageHomePageViewModel : ViewModelBase
    {
        private ICrystalReportsDataService _crystalReportsDataService;
        private IPdfViewerService _pdfService;
        public CoverageHomePageViewModel(INavigationService navigationService, IPageDialogService dialogService, IAppStateService appStateService, ICrystalReportsDataService crystalReportsDataService, IPdfViewerService pdfService) : 
            base(navigationService, dialogService, appStateService)
        {
            Title = "Coverage";
            _crystalReportsDataService = crystalReportsDataService;
            _pdfService = pdfService;

            NavigateToPageCommand = new DelegateCommand<string>((pageName) => { this.NavigateToPage(pageName); });
            ViewSummaryDocumentCommand = new DelegateCommand(ExecuteViewSummaryDocumentCommand);
            ViewPlanDocumentCommand = new DelegateCommand(ExecuteViewPlanDocumentCommand);

            ShowCoverageOptions();
            // Reassigned so that switching the selected member recomputes the three section flags.
            this.OnSelectedMemberChange = ShowCoverageOptions;

            IsDoneLoading = true;
        }

        private bool _hasMedical;
        public bool HasMedical
        {
            get => _hasMedical;
            set => SetProperty(ref _hasMedical, value);
        }

        private bool _hasDental;
        public bool HasDental
        {
            get => _hasDental;
            set => SetProperty(ref _hasDental, value);
        }

        private bool _hasPharmacy;
        public bool HasPharmacy
        {
            get => _hasPharmacy;
            set => SetProperty(ref _hasPharmacy, value);
        }

        public DelegateCommand<string> NavigateToPageCommand { get; }
        public DelegateCommand ViewSummaryDocumentCommand { get; }
        public DelegateCommand ViewPlanDocumentCommand { get; }

        /// <summary>
        /// Maps the button name to a route and copay type. "MedicalCopaysPage" keeps its name and
        /// sends CopayType "MedicalCopay". "DentalCopayPage" is renamed to "CopayPage", so dental
        /// copays open CopayPageViewModel with "DentalCopay". Any other name navigates as given,
        /// with empty parameters.
        /// </summary>
        private void NavigateToPage(string pageName)
        {
            NavigationParameters parameters = new NavigationParameters();

            if (pageName == "MedicalCopaysPage")
            {
                parameters.Add("CopayType", "MedicalCopay");
            }
            else if (pageName == "DentalCopayPage")
            {
                pageName = "CopayPage";
                parameters.Add("CopayType", "DentalCopay");
            }

            this.Navigate(pageName, parameters, false);
        }

        private void ShowCoverageOptions()
        {
            HasMedical = AppStateService.SelectedMember.Products.Any(w => w.IsMedical);
            HasDental = AppStateService.SelectedMember.Products.Any(w => w.IsDental);
            HasPharmacy = AppStateService.SelectedMember.Products.Any(w => w.IsPharmacy);
        }

        /// <summary>
        /// Opens the summary document with no dependent-access check and no confirmation, unlike
        /// the plan document.
        /// </summary>
        private void ExecuteViewSummaryDocumentCommand()
        {
            _pdfService.Title = "Summary of Benefits and Coverage";
            _pdfService.GetPdf = GetSummaryDoc;
            _pdfService.UseModal = true;

            this.Navigate("NavigationPage/PdfViewerPage", true);
        }

        /// <summary>
        /// The plan document opens only when VerifyAccessToDependentInfoAsync returns true and the
        /// user then chooses "Load Document" in the size warning. Cancel does nothing.
        /// </summary>
        private async void ExecuteViewPlanDocumentCommand()
        {
            var hasAccess = await VerifyAccessToDependentInfoAsync();

            if (hasAccess)
            {
                var goToDoc = await DialogService.DisplayAlertAsync("Warning", "The plan document is a large file. It might take a while to load.", "Load Document", "Cancel");

                if (goToDoc)
                {
                    _pdfService.Title = "Plan Document";
                    _pdfService.GetPdf = GetPlanDoc;
                    _pdfService.UseModal = true;

                    this.Navigate("NavigationPage/PdfViewerPage", true);
                }
            }
        }

        /// <summary>
        /// Looks up the summary report by the selected member's number and returns only its
        /// FileContent bytes.
        /// </summary>
        private async Task<byte[]> GetSummaryDoc()
        {
            var doc = await _crystalReportsDataService.GetSummaryOfBenefitsDocumentAsync(AppStateService.SelectedMember.MemberNumber);

            return doc.FileContent;
        }

        private async Task<byte[]> GetPlanDoc()
        {
            // Unlike the summary, the plan document is keyed by subscriber id plus the member
            // suffix converted to a string.
            return await _crystalReportsDataService.GetPlanDocumentAsync(AppStateService.SelectedMember.SubscriberId, AppStateService.SelectedMember.MemberSuffix.ToString());
        }
    }
}
