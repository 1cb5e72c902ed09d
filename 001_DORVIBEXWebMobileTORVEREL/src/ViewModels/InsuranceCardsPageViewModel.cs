/*
 * Lists the member ID card names held by the insurance card service and opens the viewer page for
 * a chosen one. OnAppearing refreshes the list each time the page appears.
 * ShowInsuranceCardCommand passes the selected name under the "MemberIdCardFileName" key that
 * InsuranceCardViewerPageViewModel reads in Initialize.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.ObjectModel;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using Xamarin.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels
{
    public class InsuranceCardsPageViewModel : ViewModelBase
    {
        #region Services

        private readonly IFileService _fileService;
        private readonly IInsuranceCardService _insuranceCardService;

        #endregion

        #region Constructor

        public InsuranceCardsPageViewModel(INavigationService navigationService
            , IPageDialogService dialogService
            , IAppStateService appStateService
            , IFileService fileService
            , IInsuranceCardService insuranceCardService)
            : base(navigationService, dialogService, appStateService)
        {
            Title = "Insurance Cards";
            _fileService = fileService;
            _insuranceCardService = insuranceCardService;

            // The collection is created once and afterwards only cleared and refilled, so bindings
            // to MemberIdCardNames keep the same instance.
            MemberIdCardNames = new ObservableCollection<MemberIdCardName>();

            ShowInsuranceCardCommand = new DelegateCommand<MemberIdCardName>((MemberIdCardName memberIdCardName) => ExecuteShowInsuranceCardCommand(memberIdCardName));
            CancelModalCommand = new DelegateCommand(ExecuteCancelModalCommand);
        }

        #endregion

        #region Properties

        public ObservableCollection<MemberIdCardName> MemberIdCardNames { get; set; }

        #endregion

        #region Methods

        private void GetInsuranceCardMemberNames()
        {
            var result = _insuranceCardService.GetInsuranceCardMemberNames();
            // Clearing before adding prevents duplicate entries when the page appears more than
            // once; an empty result leaves the list empty.
            MemberIdCardNames.Clear();

            foreach (var f in result)
            {
                MemberIdCardNames.Add(f);
            }
        }

        #endregion

        #region Commands

        private void ExecuteShowInsuranceCardCommand(MemberIdCardName memberIdCardName)
        {
            var p = new NavigationParameters();
            // This key string must stay identical to the one read in
            // InsuranceCardViewerPageViewModel.Initialize.
            p.Add("MemberIdCardFileName", memberIdCardName);
            Navigate("InsuranceCardViewerPage", p, false);
        }

        private void ExecuteCancelModalCommand()
        {
            // The leading slash makes this an absolute Prism navigation, which replaces the
            // navigation stack with the login page; the call is not awaited.
            NavigationService.NavigateAsync("/LoginPage");
        }

        #endregion

        #region Delegate Commands

        public DelegateCommand<MemberIdCardName> ShowInsuranceCardCommand { get; }
        public DelegateCommand CancelModalCommand { get; }

        #endregion

        public override void OnAppearing()
        {
            // The busy and loading flags bracket a synchronous load, so the bound UI sees them
            // change only around the refresh.
            IsBusy = true;
            IsDoneLoading = false;

            GetInsuranceCardMemberNames();

            IsBusy = false;
            IsDoneLoading = true;
        }
    }
}
