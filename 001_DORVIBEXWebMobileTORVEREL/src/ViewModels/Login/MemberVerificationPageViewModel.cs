/*
 * Collects a member identifier and a birth date, then asks IFacetsDataService which account action
 * applies. The identifier is either a member number or, when IsMedicaid is true, an 11-character
 * ID. Each setter of the three input fields reruns ValidateFields. That method updates
 * IsSearchButtonEnabled, which is the value read by the search command's can-execute predicate.
 * The returned status leads to one of three outcomes: register and go to account verification, go
 * to the login callback, or count a failed attempt and offer a retry or a return to login.
 */
using System;
using System.Collections.Generic;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using Microsoft.AppCenter.Analytics;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels.Login
{
    public class MemberVerificationPageViewModel : ViewModelBase
    {
        private readonly IFacetsDataService _facetsDataService;
        private readonly IUserService _userService;
        private readonly IStringFormatService _formatService;

        public MemberVerificationPageViewModel(INavigationService navigationService,
                                               IPageDialogService dialogService,
                                               IAppStateService appStateService,
                                               IFacetsDataService facetsDataService,
                                               IUserService userService,
                                               IStringFormatService formatService)
        : base(navigationService, dialogService, appStateService)
        {
            _facetsDataService = facetsDataService;
            _userService = userService;
            _formatService = formatService;
            // Tapping the label flips IsMedicaid through its setter, so the field-clearing logic
            // there still runs.
            MedicaidCheckboxLabelCommand = new DelegateCommand(() => { IsMedicaid = !IsMedicaid; });
            // The can-execute predicate reads IsSearchButtonEnabled, which only ValidateFields
            // sets.
            VerifyMemberNumberCommand = new DelegateCommand(ExecuteVerifyMemberNumberCommand, () => IsSearchButtonEnabled);
            SkipVerificationCommand = new DelegateCommand(ExecuteNavigateToLoginCommand);
            Title = "Let's get started";
        }

        public bool IsMedicaidFlagVisible { get; set; } = true;

        public DelegateCommand MedicaidCheckboxLabelCommand { get; }
        public DelegateCommand VerifyMemberNumberCommand { get; }
        public DelegateCommand SkipVerificationCommand { get; }

        private bool _isMedicaid;
        public bool IsMedicaid
        {
            get { return this._isMedicaid; }
            set
            {
                this.SetProperty(ref this._isMedicaid, value);
                // Setting true empties MedicaidId and setting false empties MemberNumber. Either
                // assignment goes through that property's setter and so reruns ValidateFields.
                if (value) { this.MedicaidId = string.Empty; }
                else { this.MemberNumber = string.Empty; }
            }
        }

        private string _memberNumber;
        public string MemberNumber
        {
            get { return this._memberNumber; }
            set
            {
                this.SetProperty(ref this._memberNumber, value);
                ValidateFields();
            }
        }

        private string _medicaidId;
        public string MedicaidId
        {
            get { return this._medicaidId; }
            set
            {
                this.SetProperty(ref this._medicaidId, value);
                ValidateFields();
            }
        }

        private string _birthDate;
        public string BirthDate
        {
            get { return this._birthDate; }
            set
            {
                this.SetProperty(ref this._birthDate, value);
                ValidateFields();
            }
        }

        //tracking attempts for failed search
        public int Attempts { get; set; }

        private bool _isSearchButtonEnabled;
        public bool IsSearchButtonEnabled
        {
            get { return _isSearchButtonEnabled; }
            set
            {
                SetProperty(ref _isSearchButtonEnabled, value);
            }
        }


        void ExecuteNavigateToLoginCommand()
        {
            Navigate("/LoginPage");
        }

        /// <summary>
        /// The outer finally clears IsBusy on every exit, including the early return of an
        /// unmatched status and paths where a dialog or RegisterAsync fails.
        /// </summary>
        async void ExecuteVerifyMemberNumberCommand()
        {
            try
            {
                try
                {
                    // This runs before IsBusy is set, so a connectivity failure goes to
                    // HandleExceptionAsync without the busy indicator ever showing.
                    await CheckConnectivityAsync();
                    IsBusy = true;
                    // A Medicaid ID is sent exactly as typed, while a member number is first
                    // normalized by ToMemberNumber.
                    var memberId = IsMedicaid ? MedicaidId : _formatService.ToMemberNumber(MemberNumber);

                    MemberVerificationAction action = await _facetsDataService.GetSynevanIdAction(memberId, BirthDate, IsMedicaid);

                    IsBusy = false;

                    var navParameters = new NavigationParameters();

                    Analytics.TrackEvent("Member Verfication", new Dictionary<string, string> { { "Status", action.StatusCodeAsEnum.ToString() }, { "Member Number", action.MemberNumber } });

                    // The switch has no default branch, so any other status shows nothing and just
                    // ends with IsBusy cleared.
                    switch (action.StatusCodeAsEnum)
                    {
                        case MemberVerificationEnum.CreateAccount:
                        case MemberVerificationEnum.LinkAccount:
                        case MemberVerificationEnum.MultipleAccounts:
                            // StatusDescription2 is preferred when it is not blank. Whichever text
                            // is chosen is a format string whose {0} receives the app name.
                            string description = !string.IsNullOrWhiteSpace(action.StatusDescription2) ? action.StatusDescription2 : action.StatusDescription;
                            await DialogService.DisplayAlertAsync(string.Empty, string.Format(description, "MyPELTENIX"), "OK");
                            IsBusy = true;

                            // IsBusy is turned back on while registering. If RegisterAsync returns
                            // null, the user stays on this page.
                            if (await _userService.RegisterAsync(action.MemberNumber) != null)
                            {
                                navParameters.Add("MemberNumber", action.MemberNumber);
                                navParameters.Add("BirthDate", BirthDate);

                                Navigate("/NavigationPage/AccountVerificationPage", navParameters);
                            }

                            break;

                        case MemberVerificationEnum.Login:
                            string statusMessage = string.Format(action.StatusDescription, "MyPELTENIX");
                            await DialogService.DisplayAlertAsync(string.Empty,
                            statusMessage,
                            "OK");

                            Navigate("/LoginCallbackPage");
                            break;

                        // Attempts counts NoActionAvailable results for the life of this view
                        // model. For example, the 5th result shows the service's description, the
                        // 6th shows the contact text, and the 7th returns to the description. A
                        // false return means "Go to Login" was tapped.
                        case MemberVerificationEnum.NoActionAvailable:
                            Attempts += 1;
                            if (!await DialogService.DisplayAlertAsync("Information not found.",
                           Attempts == 6 ? "Please contact Member Services at the number on the back of your health plan ID card" : action.StatusDescription,
                           "Try Again",
                           "Go to Login"))
                            {
                                Navigate("/LoginPage");
                            }

                            break;
                    }
                }
                catch (Exception ex)
                {
                    await HandleExceptionAsync(ex);
                }
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// In Medicaid mode the ID must have no special characters and be exactly 11 characters
        /// long, because the minimum and maximum are both 11. Otherwise IsValidMemberNumber
        /// decides. Both modes also need a non-empty BirthDate that passes IsDate.
        /// </summary>
        void ValidateFields()
        {
            IsSearchButtonEnabled = (
                IsMedicaid
                ? !ValidationService.HasSpecialCharacter(MedicaidId)
                    && ValidationService.IsMinLength(MedicaidId, 11)
                    && ValidationService.IsMaxLength(MedicaidId, 11)
                : ValidationService.IsValidMemberNumber(MemberNumber)
                ) && !string.IsNullOrEmpty(BirthDate) && ValidationService.IsDate(BirthDate);
        }
    }
}
