/*
 * Loads a member's ID card as two base64 images (front and back) from the report data service and
 * shows one side at a time, with commands to flip sides, save both sides as files, or open a
 * wallet-pass link. The constructor wires the commands, picks a display scale from the screen, and
 * starts the first load at once. OnSelectedMemberChange points at the same load method, so
 * whatever raises that hook reloads the card. IsImageShowing is false while a load runs and true
 * afterwards, and the flip and save commands are enabled only while it is true. The decoded byte
 * streams feed the save command, while the two ImageSource properties decode their own streams
 * when the view asks for them.
 */
using Microsoft.AppCenter.Analytics;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using Xamarin.Forms;
using static System.Environment;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels.MemberIdCard
{
    public class MemberIdCardPageViewModel : ViewModelBase
    {

        #region Member Variables

        // BindableProperties
        private bool _isImageShowing;
        /// <summary>
        /// The image the view displays. It is assigned only from FrontImage or BackImage, in
        /// ShowFrontImage and ShowBackImage.
        /// </summary>
        private ImageSource _currentShowingImage;
        private ImageSource _frontImage;
        private ImageSource _backImage;
        /// <summary>
        /// Set once in the constructor to either 1 or 1.4.
        /// </summary>
        private double _imageScale;

        // Services
        private ICrystalReportsDataService _crystalReportsDataService;
        private IAppStateService _appStateService;
        private INavigationService _navigationService;
        private IFileService _fileService;

        /// <summary>
        /// Decoded bytes of each card side, kept so the save command can write them without
        /// decoding the base64 text again; replaced on every load.
        /// </summary>
        private System.IO.MemoryStream _idCardFront;
        private System.IO.MemoryStream _idCardBack;

        private IUserService _userService;
        #endregion

        #region Member Properties
        public bool IsImageShowing
        {
            get => _isImageShowing;
            set => SetProperty(ref _isImageShowing, value);
        }

        public ImageSource CurrentShowingImage
        {
            get => _currentShowingImage;
            set => SetProperty(ref _currentShowingImage, value);
        }

        public ImageSource FrontImage
        {
            get => _frontImage;
            set => SetProperty(ref _frontImage, value);
        }

        public ImageSource BackImage
        {
            get => _backImage;
            set => SetProperty(ref _backImage, value);
        }

        public double ImageScale
        {
            get => _imageScale;
            set => SetProperty(ref _imageScale, value);
        }

        /// <summary>
        /// Tracks which side CurrentShowingImage holds, so the flip command knows which side to
        /// show next; each load resets it to true.
        /// </summary>
        public bool IsCardFrontShowing { get; set; } = true;
        #endregion

        public MemberIdCardPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IAppStateService appStateService, ICrystalReportsDataService crystalReportsDataService, IFileService fileService, IUserService userService)
            :base(navigationService, dialogService, appStateService)
        {
            Title = "Health Plan ID Card";
            _crystalReportsDataService = crystalReportsDataService;
            _fileService = fileService;
            _userService = userService;
            _appStateService = appStateService;
            _navigationService = navigationService;
            GetMemberIdCardCommand = new DelegateCommand(ExecuteGetMemberIdCardCommand);
            // ObservesCanExecute re-evaluates CanExecute whenever IsImageShowing raises a change,
            // so flip and save are disabled while a load is in progress.
            FlipCardCommand = new DelegateCommand(ExecuteFlipImageCommand).ObservesCanExecute(() => IsImageShowing);
            SaveIdCardCommand = new DelegateCommand(ExecuteSaveMemberIdCardCommand).ObservesCanExecute(() => IsImageShowing);
       
            // Unlike flip and save, the wallet command has no CanExecute gate and can run before
            // any card is loaded.
            SaveIdCardToWallet = new DelegateCommand(ExecuteSaveIdCardToWalletCommand);
            OnSelectedMemberChange = ExecuteGetMemberIdCardCommand;
            
            var inf = Xamarin.Essentials.DeviceDisplay.MainDisplayInfo;
            double factor = 1.4;


            // Example: an iOS display with Height 750 gives factor 1; an Android display with
            // Density 2.75 gives 1, and one with Density 3.5 keeps 1.4; any other platform keeps
            // 1.4.
            if ((Xamarin.Essentials.DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.iOS && inf.Height < 800 )
                || (Xamarin.Essentials.DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.Android && inf.Density <= 3))
                factor = 1;
            ImageScale = factor;
            
            // The load method is async void, so the constructor returns before the images arrive;
            // the view first sees IsBusy true and no image.
            ExecuteGetMemberIdCardCommand();

        }

        public DelegateCommand GetMemberIdCardCommand { get; }
        public DelegateCommand FlipCardCommand { get; }
        public DelegateCommand SaveIdCardCommand { get; }
        public DelegateCommand SaveIdCardToWallet { get; }

        /// <summary>
        /// The steps run in order: connectivity check, fetch and decode, then show the front side.
        /// The busy and showing flags are restored only after the fetch completes.
        /// </summary>
        private async void ExecuteGetMemberIdCardCommand()
        {
            IsBusy = true;
            IsImageShowing = false;
           
            await CheckConnectivityAsync();
            await GetMemberIdCard();
            // The view always returns to the front side after a load, and IsCardFrontShowing is
            // reset so the next flip shows the back.
            ShowFrontImage();
            IsCardFrontShowing = true;
            IsBusy = false;
            IsImageShowing = true;
        }

        /// <summary>
        /// Toggles sides. With the front showing, the call shows the back and sets the flag to
        /// false; the next call shows the front again.
        /// </summary>
        private void ExecuteFlipImageCommand()
        {
            if (IsCardFrontShowing)
            {
                ShowBackImage();
                IsCardFrontShowing = false;
            }
            else
            {
                ShowFrontImage();
                IsCardFrontShowing = true;
            }
        }

        /// <summary>
        /// The flags are set and then restored within one synchronous call, so the finally block
        /// leaves IsBusy false and IsImageShowing true whatever happens in the assignment.
        /// </summary>
        private void ShowFrontImage()
        {
            try
            {
                IsBusy = true;
                IsImageShowing = false;
                CurrentShowingImage = FrontImage;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                IsBusy = false;
                IsImageShowing = true;
            }
        }

        private void ShowBackImage()
        {
            try
            {
                IsBusy = true;
                IsImageShowing = false;
                CurrentShowingImage = BackImage;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                IsBusy = false;
                IsImageShowing = true;
            }
        }

        private async Task GetMemberIdCard()
        {
            try
            {
                var idCard = await _crystalReportsDataService.GetMemberIdCard();

                // Convert.FromBase64String throws FormatException on malformed text, which lands
                // in the catch below before any image property is set.
                _idCardBack = new System.IO.MemoryStream(Convert.FromBase64String(idCard.Back));
                _idCardFront = new System.IO.MemoryStream(Convert.FromBase64String(idCard.Front));

                 // The factory decodes the text again each time it runs, so every stream the image
                 // loader requests is new and starts at position zero.
                 FrontImage = ImageSource.FromStream(
                       () => new System.IO.MemoryStream(Convert.FromBase64String(idCard.Front))
                       );

                BackImage = ImageSource.FromStream(
                      () => new System.IO.MemoryStream(Convert.FromBase64String(idCard.Back))
                      );

            }
            catch (Exception ex)
            {
                // If the selected member's effective date is still in the future, the user gets a
                // "not available" alert and the app returns to the home page. Any other failure
                // goes to the standard handler.
                if (_appStateService.SelectedMember.EffectiveDate > DateTime.Now)
                {
                    await DialogService.DisplayAlertAsync("No ID Card", "Your member id card is not available for viewing..", "OK");
                    await HandleExceptionAsync(ex, false);

                    Navigate("/MainPage/NavigationPage/HomePage");
                }
                else
                {
                    await HandleExceptionAsync(ex);
                }
            }


        }

        /// <summary>
        /// Writes two PNG files named "{Name}_front_{GroupName}_.png" and
        /// "{Name}_back_{GroupName}_.png" under local application data. IsBusy is cleared before
        /// the success alert, and the finally block clears it again on the error path.
        /// </summary>
        private async void ExecuteSaveMemberIdCardCommand() {
            IsBusy = true;
            try
            {
                var memberName = AppStateService.SelectedMember.Name;
                var companyName = AppStateService.SelectedMember.GroupName;

                // MemoryStream.ToArray copies the whole buffer regardless of the stream's current
                // position.
                await _fileService.SaveFileAsync(memberName + "_front_" + companyName + "_.png", _idCardFront.ToArray(), Environment.SpecialFolder.LocalApplicationData);
                await _fileService.SaveFileAsync(memberName + "_back_" + companyName + "_.png", _idCardBack.ToArray(), Environment.SpecialFolder.LocalApplicationData);

             
                IsBusy = false;
                Analytics.TrackEvent("Member Id card saved to phone");
                await DialogService.DisplayAlertAsync("Success", "Your insurance card has been saved. You can now view your insurance card without logging in.", "OK");
            }
            catch (Exception ex) 
            {
                await HandleExceptionAsync(ex);
                await DialogService.DisplayAlertAsync("Error", "There was a problem saving your insurance cards. Please try again later.", "OK");
            }
            finally {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Builds a query string holding the user's access token, the selected member's key, and
        /// today's date in the current culture's short date format, then hands it to the system
        /// launcher. The analytics event is sent after the launcher call returns.
        /// </summary>
        private async void ExecuteSaveIdCardToWalletCommand() {

            var memberCk = AppStateService.SelectedMember.MemberCk;
            var token = await _userService.GetUserTokenAsync();
            string idCardUri = $"https://api-public.healthplan.example/facets/api/v1/mobile/ios/get-member-id-card-pass?token={token.AccessToken}&MemberCk={memberCk}&effectiveDate={DateTime.Now.ToShortDateString()}";

            await Xamarin.Essentials.Launcher.OpenAsync(idCardUri);
            Analytics.TrackEvent("Member Id card saved to wallet");
        }
    }
}
