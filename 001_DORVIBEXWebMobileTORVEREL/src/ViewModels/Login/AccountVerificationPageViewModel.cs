/*
 * Lets a signed-in user prove membership and link their sign-in identity to a member account; the
 * login callback sends users here when their token does not match the server's profile.
 * OnNavigatedTo rebuilds Model from the stored user token and any MemberNumber and BirthDate
 * parameters, and RegistrationCommand then runs ExecuteRegistrationCommand. That method checks for
 * an already linked account, validates Model and calls TryLinkSynevanIdToApp, which creates the
 * member account, associates the identity and returns a success flag with a message. On success
 * the page navigates to /LoginCallbackPage asking for a token refresh; otherwise the message is
 * shown in an alert, and analytics events record the verification and link attempts.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AppCenter.Analytics;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using DORVIBEX.Web.Mobile.TORVEREL.Services;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels.Login
{
    public  class AccountVerificationPageViewModel :  ViewModelBase
    { 
        /// <summary>
        /// Holds the form's entered values and validation state. The constructor sets an empty
        /// instance so the command predicate has an object to read before OnNavigatedTo replaces
        /// it.
        /// </summary>
        private AccountVerificationInfo _Model;
        private readonly IPageDialogService _dialogService;
        private readonly IFacetsDataService _facetsDataService;
        private readonly IUserService _userService;
        private readonly IStringFormatService _formatService;
        private readonly IFeaturesManager _featureManager;
        private readonly IEpmpService _epmpService;
        private readonly INavigationService _navigationService;

        public AccountVerificationInfo Model
        {
            get => _Model;
            set => SetProperty(ref _Model, value);
        }

        public DelegateCommand RegistrationCommand { get; private set; }
        public DelegateCommand GoBackToLogInCommand { get; private set; }
         
        public AccountVerificationPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IAppStateService appStateService,
            IUserService userService,IFacetsDataService facetsDataService, IStringFormatService formatService, IFeaturesManager featureManager, IEpmpService epmpService)
            : base(navigationService, dialogService, appStateService)
        {
            _dialogService = dialogService;
            _facetsDataService = facetsDataService;
            _userService = userService;
            _formatService = formatService;
            _featureManager = featureManager;
            _epmpService = epmpService;
            _navigationService = navigationService;
            _Model = new AccountVerificationInfo();

            // The predicate reads whatever Model currently holds, including the instance that
            // OnNavigatedTo puts in its place.
            RegistrationCommand = new  DelegateCommand(ExecuteRegistrationCommand, () => Model.IsValid);

            // Reuses the base class's login navigation command, so this page leaves by the same
            // route as the existing-account choice below.
            GoBackToLogInCommand = new DelegateCommand(() =>
            {
                NavigateToLoginPageCommand.Execute();
            });
        }

        /// <summary>
        /// This is async void because it is a command handler. Every failure inside is caught here
        /// and passed to HandleExceptionAsync, and finally clears IsBusy, including on the early
        /// return to login.
        /// </summary>
        private async void ExecuteRegistrationCommand()
        {
            try
            {
                IsBusy = true;
                var userToken = await _userService.GetUserTokenAsync();
                // The result feeds only the analytics event below: its status and member number.
                var verificationAction = await _facetsDataService.GetSynevanIdAction(Model.MemberNumber, Model.DateOfBirth, Model.IsMedicaid);
                var isProcessedSuccesfully = false;
                //Default Error Message
                var errorMessage = "One or more fields does not match our records. Please correct the information and try again.";

                // The accept button returns true and carries on to create a new account. The
                // cancel button returns false and sends the user to login without validating or
                // tracking anything.
                var accountExits = await DoesAccountAlreadyExistForMemberNumber(Model.MemberNumber);
                if (accountExits)
                {
                    var createNewAccount = await _dialogService.DisplayAlertAsync("Warning", "It looks like you've already created an account. Would you like to log in with your existing account or would you like to create a new one?", "Create New Account", "Use Existing Account");
                    if (createNewAccount == false)
                    {
                        NavigateToLoginPageCommand.Execute();
                        return;
                    }
                }

                // Validation runs again because fields may have changed since OnNavigatedTo. If
                // Model is invalid, no link is tried and the default mismatch message is shown.
                Model.Validate();
                if (Model.IsValid)
                {
                    var result = await TryLinkSynevanIdToApp(userToken);
                    if (result.Item1)
                    {
                        // UseRefreshToken makes LoginCallbackPageViewModel refresh the existing
                        // token, if there is one, instead of starting a fresh login.
                        var parameters = new NavigationParameters() { { "UseRefreshToken", true } };
                        isProcessedSuccesfully = true;
                        Navigate("/LoginCallbackPage", parameters, false);
                    }
                    else
                    {
                        // On failure, the message chosen by TryLinkSynevanIdToApp replaces the
                        // default text.
                        isProcessedSuccesfully = result.Item1;
                        errorMessage = result.Item2;
                    }
                }
                // Sent for both outcomes; Error Message is left empty on success.
                Analytics.TrackEvent("Account Verfication", new System.Collections.Generic.Dictionary<string,string>
                {
                    {"Status", verificationAction.StatusCodeAsEnum.ToString() },
                    {"Member Number", verificationAction.MemberNumber },
                    {"Synevan Username", userToken.PreferredUsername },
                    {"Error Message", isProcessedSuccesfully==false ? errorMessage:string.Empty }
                });

                // Only failures show an alert, since success has already navigated away.
                if (isProcessedSuccesfully==false)
                {
                    await _dialogService.DisplayAlertAsync(string.Empty, errorMessage, "OK");
                }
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

        /// <summary>
        /// Runs on each arrival. Absent MemberNumber or BirthDate parameters leave those strings
        /// null. A missing stored token sends the user to /LoginPage before base.OnNavigatedTo is
        /// reached.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            var userToken = await _userService.GetUserTokenAsync();
            parameters.TryGetValue("MemberNumber", out string memberNumber);
            parameters.TryGetValue("BirthDate", out string birthDate);

            if (userToken == null)
            {
                Navigate("/LoginPage", false);
                return;
            }
            // Building Model from the token and parameters pre-fills the form; Validate then sets
            // IsValid for the command predicate.
            Model = new AccountVerificationInfo(userToken, _formatService,memberNumber,birthDate);

            Model.Validate();
            base.OnNavigatedTo(parameters);
        }

        /// <summary>
        /// Returns a tuple of (linked, message). The message starts as the server's
        /// createAccountResult.Message and is overwritten in three cases: AlreadyExists, three or
        /// more retry attempts without a link, and any caught exception.
        /// </summary>
        private async Task<Tuple<bool,string>> TryLinkSynevanIdToApp(UserToken userToken)
        {
            var isLinked = false;
            string message;
            try
            {
                var createAccountResult = await _facetsDataService.CreateFacetsMemberAccount(Model);
                message = createAccountResult.Message;
                switch (createAccountResult.CodeAsEnum)
                {
                    case AccountVerificationResultCode.Success:
                        {
                            // Uses the member number returned by the create call, not the one
                            // typed into the form. Text fields are trimmed, and a null stays null
                            // through ?.Trim().
                            await _facetsDataService.AssociateSynevanIdToUser(new AssociateSynevanIdCriteria
                            {
                                MemberNumber = createAccountResult.UserId?.Trim(),
                                DateOfBirth = Model.DateOfBirth,
                                FirstName = Model.FirstName?.Trim(),
                                LastName = Model.LastName?.Trim(),
                                SynevanId = userToken.ExternalProviderUserId,
                                SynevanEmail = userToken.Email?.Trim(),
                                SynevanPhone = userToken.PhoneNumber,
                                SynevanUsername = userToken.PreferredUsername?.Trim()
                            });
                            // The Epmp email update runs only when that feature flag is on. Its
                            // failure is handled locally without failing the link, so isLinked
                            // still becomes true.
                            var featureFlags = await _featureManager.GetFeaturesAsync();
                            if (featureFlags.Epmp)
                            {
                                try
                                {
                                    await _epmpService.EpmpEmailUpdate(new MemberDetails
                                    {
                                        MemberNumber = createAccountResult.UserId?.Trim(),
                                        Email = userToken.Email
                                    });
                                }
                                catch(Exception ex)
                                {
                                    //ignore this error email sync for one healthcare id not important.
                                    await HandleExceptionAsync(ex, false);
                                }
                            }
                            isLinked = true;
                            break;
                        }
                    case AccountVerificationResultCode.AlreadyExists:
                        {
                            isLinked = false;
                            // Replaces the server's message with the same generic mismatch text
                            // the page uses by default.
                            message = "One or more fields does not match our records. Please correct the information and try again.";
                            break;
                        }
                    case AccountVerificationResultCode.ValidationErrors:
                        {
                            isLinked = false;
                            break;
                        }
                    case AccountVerificationResultCode.Error:
                        {
                            isLinked = false;
                            break;
                        }
                    default:
                        {
                            isLinked = false;
                            break;
                        }
                }
                // From three retry attempts on, any failure shows the try-later text. For example,
                // RetryAttempt 3 with ValidationErrors shows it in place of the server's
                // validation message.
                if (isLinked==false && createAccountResult.RetryAttempt >= 3)
                {
                    message= "We are unable to log you in at this time. Please try again later.\r\n\r\nIf the issue persists, please call the number on the back of your ID card for assistance.";
                }

                Analytics.TrackEvent("One Healthcare Id Link Attempt", new System.Collections.Generic.Dictionary<string, string>
                {
                    {"Status", createAccountResult.CodeAsEnum.ToString() },
                    {"Member Number", createAccountResult.UserId },
                    {"Synevan Username", userToken.PreferredUsername},
                    {"Linked", isLinked.ToString() }
                });
            }
            catch (Exception ex)
            {
                // Catches failures in account creation, association or the feature lookup.
                // isLinked keeps its last value, which is false unless the Success case finished,
                // and the message becomes the technical-difficulties text.
                await HandleExceptionAsync(ex,false);
                message = "We're having technical difficulties. Please try again later.";
            }
            return Tuple.Create(isLinked, message);
        }

        /// <summary>
        /// True only when a profile exists for the member number and carries a non-blank
        /// SynevanUid. A null profile or a blank id counts as no account.
        /// </summary>
        private async Task<bool> DoesAccountAlreadyExistForMemberNumber(string memberNumber)
        {
            var userProfile = await _facetsDataService.GetSynevanAccountByMemberNumber(memberNumber);
            return string.IsNullOrWhiteSpace(userProfile?.SynevanUid)==false;
        }
    }
}
