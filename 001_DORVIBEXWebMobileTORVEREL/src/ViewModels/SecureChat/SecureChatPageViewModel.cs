/*
 * Hosts a live chat inside a web view by loading a packaged HTML page and injecting a JSON
 * configuration built from the logged-in user and the selected member. Initialize reads
 * SecureChat/index.html from the app package and replaces two placeholder tokens. It then sets the
 * base URL so the page's relative assets load from the platform's bundled SecureChat folder.
 * Closing the chat asks for confirmation before leaving the modal.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms;
using DORVIBEX.Web.Mobile.TORVEREL.Services;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels.SecureChat
{
    public class SecureChatPageViewModel : ViewModelBase
    {
        private IAppStateService _appStateService;
        private HtmlWebViewSource _htmlWebViewSource;

        public SecureChatPageViewModel(
            INavigationService navigationService,
            IPageDialogService dialogService,
            IAppStateService appStateService) : base(navigationService, dialogService, appStateService)
        {
            Title = "Live Chat";
            _appStateService = appStateService;
            
            CloseChatCommand = new DelegateCommand(ExecuteCloseChatCommand);
        }

        public DelegateCommand CloseChatCommand { get; }

        public HtmlWebViewSource HtmlWebViewSource
        {
            get => _htmlWebViewSource;
            set => SetProperty(ref _htmlWebViewSource, value);
        }

        public override async void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);

            HtmlWebViewSource = new HtmlWebViewSource();
            // IBaseUrl is resolved per platform through DependencyService. Combining it with
            // "SecureChat" lets relative links in the HTML resolve against the bundled folder.
            var path = System.IO.Path.Combine(DependencyService.Get<IBaseUrl>().Get(), "SecureChat");

            var chatConfig = GetChatConfig();

            using (Stream stream = await FileSystem.OpenAppPackageFileAsync("SecureChat/index.html"))
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    string htmlContent = reader.ReadToEnd();
                    // string.Replace swaps every occurrence of the token. If the file lacks a
                    // token, the content is left unchanged for it.
                    htmlContent = htmlContent.Replace("<Chat_Config_Object>", chatConfig);
                    htmlContent = htmlContent.Replace("<Widgets_Server_Url>", "https://chat.healthplan.example");
                    HtmlWebViewSource.Html = htmlContent;
                    HtmlWebViewSource.BaseUrl = path;
                }
            }
        }

        /// <summary>
        /// Builds the chat settings from the logged-in user's id and the selected member's names,
        /// number, line of business and group, and the endpoint's last segment picks the route. For
        /// example, a member with MedicaidId "n/a" and IsJALVETRA true gets an endpoint ending in
        /// "/JALVETRA".
        /// </summary>
        private string GetChatConfig()
        {
            var userInfo = _appStateService.LoggedInUserInfo;
            var memberDetails = _appStateService.SelectedMember;

            var chatEndpoint = "https://chat.healthplan.example/genesys/2/chat";

            // Routing order: a real Medicaid id wins, where "N/A" in any case counts as absent,
            // then JALVETRA, otherwise PELTENIX.
            if (!string.IsNullOrWhiteSpace(memberDetails.MedicaidId) && !string.Equals("N/A", memberDetails.MedicaidId, System.StringComparison.OrdinalIgnoreCase))
            {
                chatEndpoint = chatEndpoint + "/Medicaid";
            }
            else if (memberDetails.IsJALVETRA)
            {
                chatEndpoint = chatEndpoint + "/JALVETRA";
            }
            else
            {
                chatEndpoint = chatEndpoint + "/PELTENIX";
            }

            var chatData = new
            {
                BaseUrl = chatEndpoint,
                WidgetsUrl = "https://chat.healthplan.example",
                SynevanId = userInfo.SynevanUserID,
                MemberFirstName = memberDetails.MemberFirstName,
                MemberLastName = memberDetails.MemberLastName,
                MemberNumber = memberDetails.MemberNumber,
                LineOfBusiness = memberDetails.LineOfBusiness,
                GroupName = memberDetails.GroupName
            };

            // Camel-case naming turns MemberFirstName into "memberFirstName" and BaseUrl into
            // "baseUrl" in the JSON.
            return JsonConvert.SerializeObject(chatData, new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            });
        }

        private async void ExecuteCloseChatCommand()
        {
            // Only the "Yes" answer returns true and closes the modal, while "Cancel" keeps the
            // chat open.
            if (await DialogService.DisplayAlertAsync("End Live Chat", "Are you sure you want to end your chat session?", "Yes", "Cancel"))
            {
                await NavigationService.GoBackAsync(useModalNavigation: true, animated: true);
            }
        }
    }
}
