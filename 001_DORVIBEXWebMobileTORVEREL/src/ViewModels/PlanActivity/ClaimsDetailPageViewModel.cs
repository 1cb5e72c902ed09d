/*
 * Loads and shows the details of one claim and opens its Explanation of Benefits PDF. Initialize
 * stores the ClaimId passed by navigation and starts ExecuteGetClaimDetailsCommand. That method
 * wraps GetMemberClaimDetailsAsync with busy and loading flags, and GetMemberClaimDetailsAsync
 * fills ClaimInfo and the HasEOB, HasProcedures and HasMessageCodes flags. The EOB command
 * downloads nothing itself: it gives the PDF viewer service the GetEobDoc factory, which reads
 * ClaimInfo only when called.
 */
using Microsoft.AppCenter.Analytics;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.ObjectModel;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using System.Threading.Tasks;
using System.Linq;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels.PlanActivity
{
    public class ClaimsDetailPageViewModel : ViewModelBase
    {
        private readonly IFacetsDataService _facetsDataService;
        private readonly ICrystalReportsDataService _crystalReportsDataService;
        /// <summary>
        /// Set only from the ClaimId navigation parameter and passed to the data service as the
        /// claim to load.
        /// </summary>
        private string _selecteClaimId;
        private readonly IPdfViewerService _pdfService;
        private MemberClaimDetail _claimInfo;
        private bool _hasEOB;
        private ObservableCollection<ClaimDetail> _procedures;
        private ObservableCollection<ClaimMessageCode> _messages;
        private bool _hasProcedures;
        private bool _hasMessageCodes;

        #region Properties
        public MemberClaimDetail ClaimInfo
        {
            get { return _claimInfo; }
            set { SetProperty(ref _claimInfo, value); }
        }
        public bool HasEOB
        {
            get { return _hasEOB; }
            set { SetProperty(ref _hasEOB, value); }
        }
        public ObservableCollection<ClaimDetail> Procedures
        {
            get { return _procedures; }
            set { SetProperty(ref _procedures, value); }
        }
        public ObservableCollection<ClaimMessageCode> Messages
        {
            get { return _messages; }
            set { SetProperty(ref _messages, value); }
        }
        public bool HasProcedures
        {
            get { return _hasProcedures; }
            set { SetProperty(ref _hasProcedures, value); }
        }
        public bool HasMessageCodes
        {
            get { return _hasMessageCodes; }
            set { SetProperty(ref _hasMessageCodes, value); }
        }
        #endregion
        #region Commands
        public DelegateCommand ViewEOBDocumentCommand { get; }
        #endregion

        public ClaimsDetailPageViewModel(INavigationService navigationService,
                                         IPageDialogService dialogService,
                                         IFacetsDataService facetsDataService,
                                         IAppStateService appStateService,
                                         ICrystalReportsDataService crystalReportsDataService,
                                         IPdfViewerService pdfService)
            : base(navigationService, dialogService, appStateService)
        {
            Title = "Claim Details";
            _facetsDataService = facetsDataService;
            _crystalReportsDataService = crystalReportsDataService;
            _pdfService = pdfService;

            Procedures = new ObservableCollection<ClaimDetail>();
            Messages = new ObservableCollection<ClaimMessageCode>();

            ViewEOBDocumentCommand = new DelegateCommand(ExecuteViewEOBDocumentCommand);
        }

        /// <summary>
        /// Sets title, document factory and modal mode on the shared PDF service before navigating,
        /// so the viewer page reads them when it opens. The analytics event is logged before
        /// navigation.
        /// </summary>
        async void ExecuteViewEOBDocumentCommand()
        {
            try
            {
                _pdfService.Title = "Explanation of Benefits";
                _pdfService.GetPdf = async () => await GetEobDoc();
                _pdfService.UseModal = true;
                Analytics.TrackEvent("EOB viewed");
                Navigate("NavigationPage/PdfViewerPage", true);
            }
            catch (Exception ex)
            {
                await HandleExceptionAsync(ex, true);
            }
        }

        /// <summary>
        /// IsDoneLoading stays false if the connectivity check throws. GetMemberClaimDetailsAsync
        /// handles its own errors, so a failed detail load does not stop IsDoneLoading from being
        /// set true.
        /// </summary>
        async void ExecuteGetClaimDetailsCommand()
        {
            try
            {
                IsBusy = true;
                IsDoneLoading = false;
                await CheckConnectivityAsync();
                await GetMemberClaimDetailsAsync();
                IsDoneLoading = true;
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

        async Task GetMemberClaimDetailsAsync()
        {
            try
            {
                Procedures.Clear();
                Messages.Clear();

                ClaimInfo = await _facetsDataService.GetMemberClaimDetailsAsync(_selecteClaimId, isBho: false);
                // HasEOB is true only when EOBLineOfBusinessId has non-whitespace text.
                HasEOB = !String.IsNullOrWhiteSpace(ClaimInfo.EOBLineOfBusinessId);

                // The last entry gets ShowBorder false; with three procedure lines, only the third
                // changes. Any() requires ClaimDetails to be non-null.
                HasProcedures = ClaimInfo.ClaimDetails.Any();
                if (HasProcedures)
                {
                    ClaimInfo.ClaimDetails.Last().ShowBorder = false;
                }

                // The same last-entry rule applies to message codes, and ClaimMessageCodes must
                // also be non-null.
                HasMessageCodes = ClaimInfo.ClaimMessageCodes.Any();
                if (HasMessageCodes)
                {
                    ClaimInfo.ClaimMessageCodes.Last().ShowBorder = false;
                }
            }
            catch (Exception ex)
            {
                await HandleExceptionAsync(ex, true);
            }
        }

        async Task<byte[]> GetEobDoc()
        {
            try
            {
                // Uses the ClaimId and EOBDate of the loaded ClaimInfo, so it needs the details to
                // be loaded first.
                var eobDoc = await _crystalReportsDataService.GetExplantionOfBenefitsDocumentAsync(ClaimInfo.ClaimId, ClaimInfo.EOBDate);
                return eobDoc.FileContent;
            }
            catch (Exception ex)
            {
                // After the error is shown, null is handed back to whatever called the PDF
                // factory.
                await HandleExceptionAsync(ex, true);
                return null;
            }
        }

        public override void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);
            // The ?. turns a null entry into a null id. In that case the earlier _selecteClaimId
            // is kept and loading still starts.
            var claimId = parameters["ClaimId"]?.ToString();
            if (claimId != null)
            {
                _selecteClaimId = claimId;
            }
            ExecuteGetClaimDetailsCommand();
        }
    }
}
