/*
 * Lists helpful links and opens each one according to its type: web links in WebViewPage, PDFs
 * through the PDF viewer service, and app pages by route navigation. Initialize builds a fixed
 * list and drops the member guide when the page was opened from the login page. For a PDF,
 * ExecuteOpenLinkCommand stores the tapped link and assigns a loader to the viewer service's
 * GetPdf delegate, so the bytes are produced only when that delegate is called. The loader either
 * fetches a document from the data service or reads a file packaged with the app.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Microsoft.AppCenter.Analytics;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using DORVIBEX.Web.Mobile.TORVEREL.Services;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels.Login
{
    public class HelpfulLinksPageViewModel : ViewModelBase
    {
        private readonly IWebViewService _webViewService;
        private readonly IPdfViewerService _pdfViewerService;
        private readonly IFacetsDataService _facetsDataService;
        /// <summary>
        /// Remembered because GetPdfDoc reads its Source when the delegate is called, after
        /// ExecuteOpenLinkCommand has returned.
        /// </summary>
        private HelpfulLink _selectedLink;
        private ObservableCollection<HelpfulLink> _helpfulLinks;
        public ObservableCollection<HelpfulLink> HelpfulLinks
        {
            get => _helpfulLinks;
            set => SetProperty(ref _helpfulLinks, value);
        }

        public DelegateCommand<HelpfulLink> OpenLinkCommand { get; }

        public HelpfulLinksPageViewModel(INavigationService navigationService, IPageDialogService dialogService,
            IAppStateService appStateService, IWebViewService webViewService,
            IPdfViewerService pdfViewerService, IFacetsDataService facetsDataService)
            : base(navigationService, dialogService, appStateService)
        {
            Title = "Helpful Links";
            _webViewService = webViewService;
            _pdfViewerService = pdfViewerService;
            _facetsDataService = facetsDataService;

            OpenLinkCommand = new DelegateCommand<HelpfulLink>(ExecuteOpenLinkCommand);
        }

        public override void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);

            parameters.TryGetValue("ReferrerPage", out string referrerPage);

            // Kept in a local so this exact instance can be removed below. It needs no Source
            // because GetMemberGuideDoc fetches the document from the service.
            var memberGuideLink = new HelpfulLink
            {
                HelpfulLinkType = HelpfulLinkType.PdfFile,
                DisplayName = "Member Guide",
            };

            HelpfulLinks = new ObservableCollection<HelpfulLink>
            {
                memberGuideLink,
                new HelpfulLink
                {
                    HelpfulLinkType = HelpfulLinkType.WebLink,
                    DisplayName = "One Healthcare ID FAQs",
                    Source = "https://member-links.example/optumid-faqs",
                },
                new HelpfulLink
                {
                    HelpfulLinkType = HelpfulLinkType.PdfFile,
                    DisplayName = "Language Assistance",
                },
                new HelpfulLink
                {
                    HelpfulLinkType = HelpfulLinkType.WebLink,
                    DisplayName = "Accessibility",
                    Source = "https://member-links.example/accessibility"
                },
                new HelpfulLink
                {
                    HelpfulLinkType = HelpfulLinkType.WebLink,
                    DisplayName = "Privacy Policy",
                    Source = "https://member-links.example/privacy-policy?healthplan=plan"
                },
                new HelpfulLink
                {
                    HelpfulLinkType = HelpfulLinkType.WebLink,
                    DisplayName = "License Agreement",
                    Source = "https://member-links.example/license-agreement?healthplan=plan"
                }
            };

            // Opened from the login page, the list shows five links, without the member guide.
            if (referrerPage == "LoginPage")
            {
                HelpfulLinks.Remove(memberGuideLink);
            }
        }

        private async void ExecuteOpenLinkCommand(HelpfulLink link)
        {
            _selectedLink = link;
            if (link.HelpfulLinkType == HelpfulLinkType.WebLink)
            {
                _webViewService.Title = link.DisplayName;

                // On Android the privacy policy is opened with Xamarin.Essentials Browser instead
                // of WebViewPage. The returned task is discarded, so the method does not wait for
                // it.
                if (Device.RuntimePlatform == Device.Android && link.DisplayName == "Privacy Policy")
                {
                    _=Browser.OpenAsync(link.Source);
                    return;
                }

                var parameters = new NavigationParameters { { "Url", link.Source } };
                // Relative navigation pushes WebViewPage onto the stack; its title was set on the
                // web view service just above.
                Navigate("WebViewPage", parameters, false);
            }
            else if (link.HelpfulLinkType == HelpfulLinkType.PdfFile)
            {
                // The loader is chosen by display name, so renaming a link in Initialize changes
                // which source it uses. Any other name falls back to reading the packaged file at
                // the link's Source.
                switch (link.DisplayName)
                {
                    case "Language Assistance":
                        _pdfViewerService.GetPdf = GetLanguageAssistanceDoc;
                        break;
                    case "Member Guide":
                        _pdfViewerService.GetPdf = GetMemberGuideDoc;
                        break;
                    default:
                        _pdfViewerService.GetPdf = GetPdfDoc;
                        break;
                }
                _pdfViewerService.Title = link.DisplayName;
                _pdfViewerService.UseModal = false;
                // The title, the modal flag and the loader are all set on the service before
                // PdfViewerPage is opened.
                Navigate("PdfViewerPage", false);
            }
            else if(link.HelpfulLinkType == HelpfulLinkType.MobilePage)
            {
                // For this type, Source holds a navigation route rather than a web address.
                Navigate(link.Source, false);
            }
        }

        /// <summary>
        /// Copies the packaged file named by _selectedLink.Source into memory and returns its
        /// bytes. It depends on ExecuteOpenLinkCommand having set _selectedLink first.
        /// </summary>
        private async Task<byte[]> GetPdfDoc()
        {
            using (var inputStream = await FileSystem.OpenAppPackageFileAsync(_selectedLink.Source))
            {
                using (var memoryStream = new MemoryStream())
                {
                    inputStream.CopyTo(memoryStream);
                    return memoryStream.ToArray();
                }
            }
        }


        /// <summary>
        /// Returns only the FileContent of the document from the data service; GetMemberGuideDoc
        /// below does the same for the member guide.
        /// </summary>
        private async Task<byte[]> GetLanguageAssistanceDoc()
        {
            var doc = await _facetsDataService.GetLanguageSupportDocument();
            return doc.FileContent;
        }

        private async Task<byte[]> GetMemberGuideDoc()
        {
            var doc = await _facetsDataService.GetMemberGuideDocument();
            return doc.FileContent;
        }
    }
}
