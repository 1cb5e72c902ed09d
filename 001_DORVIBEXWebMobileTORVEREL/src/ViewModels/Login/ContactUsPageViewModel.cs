/*
 * Shows a contact form whose topic and message questions come from a survey fetched from the data
 * service, and submits the completed ContactUs model. Initialize records the referring page and
 * starts GetSurveyDetails without awaiting it. That load pre-fills member details when a member is
 * selected and picks out the topic and message questions. Topic taps go through
 * ExecuteTopicSelectedCommand, a successful submit sets IsSavedSuccessfully, and cancelling goes
 * to the login page or back one page depending on the referrer.
 */
using System;
using System.Linq;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using DORVIBEX.Web.Mobile.TORVEREL.Services;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels.Login
{
    public class ContactUsPageViewModel : ViewModelBase
    {
        private IFacetsDataService _facetsDataService;
        private IAppStateService _appStateService;

        private SurveyQuestion _contactUsTopic;
        private SurveyQuestion _contactUsMessage;
        /// <summary>
        /// Starts as an empty ContactUs so that, with no selected member, there is still a model to
        /// receive the survey and to validate.
        /// </summary>
        private ContactUs _contactUsModel = new ContactUs();
        private bool _isSavedSuccessfully;
        public DelegateCommand<Option> TopicSelectedCommand { get; private set; }
        public DelegateCommand SubmitContactUsCommand { get; private set; }
        public DelegateCommand CancelModalCommand { get; private set; }
        private string ReferrerPage { get; set; }
        public ContactUs ContactUsModel
        {
            get => _contactUsModel;
            set => SetProperty(ref _contactUsModel, value);
        }

        public SurveyQuestion ContactUsTopic
        {
            get => _contactUsTopic;
            set => SetProperty(ref _contactUsTopic, value);
        }

        public SurveyQuestion ContactUsMessage
        {
            get => _contactUsMessage;
            set => SetProperty(ref _contactUsMessage, value);
        }
        public bool IsSavedSuccessfully
        {
            get => _isSavedSuccessfully;
            set => SetProperty(ref _isSavedSuccessfully, value);
        }


        public ContactUsPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IAppStateService appStateService, IFacetsDataService facetsDataService) : base(navigationService, dialogService, appStateService)
        {
            Title = "Contact Us";
            _facetsDataService = facetsDataService;
            _appStateService = appStateService;

            TopicSelectedCommand = new DelegateCommand<Option>(ExecuteTopicSelectedCommand);
            CancelModalCommand = new DelegateCommand(ExecuteCancelModalCommand);
            SubmitContactUsCommand = new DelegateCommand(ExecuteSubmitContactUsCommand, () => ContactUsModel.IsValid);
        }

        public override void Initialize(INavigationParameters parameters)
        {
            // Kept for ExecuteCancelModalCommand, which uses it to decide where cancelling leads.
            ReferrerPage = parameters.GetValue<string>("ReferrerPage");
            // Not awaited because it is async void: Initialize returns while the survey is still
            // loading, and IsBusy covers the wait.
            GetSurveyDetails();
        }

        private async void GetSurveyDetails()
        {
            IsBusy = true;
            try
            {
                await CheckConnectivityAsync();
                if (_appStateService.SelectedMember != null)
                {
                    var selectedMember = _appStateService.SelectedMember;
                    // A selected member pre-fills the contact details. The birth date is formatted
                    // month first, so 7 March 1985 becomes 03/07/1985.
                    ContactUsModel = new ContactUs
                    {
                        MemberNumber = selectedMember.MemberNumber,
                        FirstName = selectedMember.MemberFirstName,
                        LastName = selectedMember.MemberLastName,
                        DoB = selectedMember.BirthDate.ToString("MM/dd/yyyy"),
                        Email = selectedMember.Email,
                        Phone = selectedMember.Phone
                    };
                }
                var surveyDetails = await _facetsDataService.GetContactUsSurveyChoices();
                ContactUsModel.SurveyId = surveyDetails.SurveyId;
                ContactUsModel.Questions = surveyDetails.Questions;
                // The topic is the first choice question that has options, and the message is the
                // first free-text question. First throws when nothing matches, and
                // HandleExceptionAsync receives that like any other load failure.
                ContactUsTopic = surveyDetails.Questions.First(x => x.TextAnswer == false && x.Options.Any());
                ContactUsMessage = surveyDetails.Questions.First(x => x.TextAnswer);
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

        private void ExecuteCancelModalCommand()
        {
            // From the login page this navigates to an absolute /LoginPage, which resets the
            // navigation stack; from anywhere else it pops one page.
            if (ReferrerPage == "LoginPage")
            {
                NavigationService.NavigateAsync("/LoginPage");
                return;
            }
            NavigationService.GoBackAsync();
        }
        private void ExecuteTopicSelectedCommand(Option option)
        {
            // Clearing every option first leaves exactly the tapped one selected. Validate then
            // refreshes IsValid, which the submit predicate reads.
            ContactUsTopic.Options.ForEach(x => { x.IsSelected = false; });
            option.IsSelected = true;
            ContactUsTopic.SelectedOptionId = option.OptionId;
            ContactUsModel.Validate();
        }

        private async void ExecuteSubmitContactUsCommand()
        {
            IsBusy = true;
            try
            {
                await CheckConnectivityAsync();
                await _facetsDataService.SubmitContactUs(ContactUsModel);
                // Set only after the submit call returns. On failure it keeps its previous value
                // and the error goes to HandleExceptionAsync.
                IsSavedSuccessfully = true;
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
