/*
 * Shows one stored health insurance ID card. Initialize reads the card name passed in the
 * navigation parameters, loads the card through the insurance card service, and builds front and
 * back image sources from the card's file bytes. The flip command swaps CurrentShowingImage
 * between the two sides, and the side on screen decides which file path the share command hands to
 * the share service. The delete command asks for confirmation, removes the card and goes back.
 * IsCardFrontShowing drives flipping while _isCurrentlyShowingFront drives sharing; both start at
 * the front because Initialize ends by calling ShowFrontImage.
 */
using Prism.Commands;
using Prism.Common;
using Prism.Navigation;
using Prism.Services;
using System;
using System.IO;
using System.Resources;
using System.Threading.Tasks;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels
{
    public class InsuranceCardViewerPageViewModel : ViewModelBase
    {
        #region Services

        private IFileService _fileService;
        private IInsuranceCardService _insuranceCardService;
        private IShareService _shareService;
        /// <summary>
        /// Kept from Initialize so that DeleteCommand removes the same card that was loaded and
        /// shown.
        /// </summary>
        private MemberIdCardName _currentCardFileName;
        private Models.MemberIdCard _memberIdCard;

        #endregion

        #region Constructor

        public InsuranceCardViewerPageViewModel(INavigationService navigationService
            , IPageDialogService dialogService
            , IAppStateService appStateService
            , IFileService fileService
            , IShareService shareService
            , IInsuranceCardService insuranceCardService)
            : base(navigationService, dialogService, appStateService)
        {
            Title = "Health Insurance Card";
            _fileService = fileService;
            _shareService = shareService;
            _insuranceCardService = insuranceCardService;

            // ObservesProperty makes each command re-query CanExecute whenever IsBusy changes; no
            // canExecute delegate is given, so the commands themselves stay executable.
            FlipCardCommand = new DelegateCommand(ExecuteFlipImageCommand).ObservesProperty(() => IsBusy);
            ShareCommand = new DelegateCommand(ExecuteShareCommand).ObservesProperty(() => IsBusy);
            DeleteCommand = new DelegateCommand(ExecuteDeleteCommand).ObservesProperty(() => IsBusy);

            var displayInfo = DeviceDisplay.MainDisplayInfo;

            // default to 1.4
            double scale = 1.4;

            // Scale images on small devices
            if ((DeviceInfo.Platform == DevicePlatform.iOS && displayInfo.Height < 800)
                || (DeviceInfo.Platform == DevicePlatform.Android && displayInfo.Density <= 3))
            {
                scale = 1;
            }

            ImageScale = scale;
        }

        #endregion

        #region Properties

        private ImageSource _currentShowingImage;
        public ImageSource CurrentShowingImage
        {
            get { return _currentShowingImage; }
            set { SetProperty(ref _currentShowingImage, value); }
        }

        private ImageSource _frontImage;
        public ImageSource FrontImage
        {
            get { return _frontImage; }
            set { SetProperty(ref _frontImage, value); }
        }

        private ImageSource _backImage;
        public ImageSource BackImage
        {
            get { return _backImage; }
            set { SetProperty(ref _backImage, value); }
        }

        private double _imageScale;
        public double ImageScale
        {
            get { return _imageScale; }
            set { SetProperty(ref _imageScale, value); }
        }

        public bool IsCardFrontShowing { get; set; } = true;

        #endregion

        #region Commands

        public DelegateCommand FlipCardCommand { get; }
        public DelegateCommand ShareCommand { get; }
        public DelegateCommand DeleteCommand { get; }

        #endregion

        #region Methods

        private async Task GetInsuranceCard(MemberIdCardName memberIdCardName)
        {
            // _memberIdCard must be set before either image source is read or a share is
            // attempted, since both lambdas and ExecuteShareCommand read it.
            _memberIdCard = await _insuranceCardService.GetInsuranceCard(memberIdCardName);

            // FromStream takes a factory, so a fresh MemoryStream over the same bytes is created
            // each time the image loads; the lambda reads _memberIdCard when it runs, not when it
            // is built.
            FrontImage = ImageSource.FromStream(() => new MemoryStream(_memberIdCard.FrontFile.FileContent));
            BackImage = ImageSource.FromStream(() => new MemoryStream(_memberIdCard.BackFile.FileContent));
        }

        private void ExecuteFlipImageCommand()
        {
            // The flag records the side before the flip: true shows the back and then clears the
            // flag, so repeated taps alternate front, back, front.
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

        private void ShowFrontImage()
        {
            try
            {
                IsBusy = true;

                CurrentShowingImage = FrontImage;

                // ExecuteShareCommand reads this flag to pick the file to share, so it must change
                // together with CurrentShowingImage.
                _isCurrentlyShowingFront = true;
            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                IsBusy = false;
            }
        }

        private void ShowBackImage()
        {
            try
            {
                IsBusy = true;

                CurrentShowingImage = BackImage;

                _isCurrentlyShowingFront = false;
            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Shares the FullPath of whichever side is displayed. If the card never loaded, the null
        /// access is caught and reported through HandleExceptionAsync.
        /// </summary>
        public async void ExecuteShareCommand()
        {
            try
            {
                if (_isCurrentlyShowingFront)
                    await _shareService.ShareFileAsync(_memberIdCard.FrontFile.FullPath);
                else
                    await _shareService.ShareFileAsync(_memberIdCard.BackFile.FullPath);
            }
            catch (Exception ex)
            {
                await HandleExceptionAsync(ex, true);
            }
        }

        public override async void Initialize(INavigationParameters parameters)
        {
            // The key must match the one InsuranceCardsPageViewModel adds when navigating here. A
            // value of another type fails this cast before the try block, so HandleExceptionAsync
            // does not see that failure.
            _currentCardFileName = (MemberIdCardName)parameters["MemberIdCardFileName"];

            try
            {
                await GetInsuranceCard(_currentCardFileName);

                // Showing the front after loading keeps CurrentShowingImage in step with
                // IsCardFrontShowing, which starts as true.
                ShowFrontImage();
            }
            catch (Exception ex)
            {
                await HandleExceptionAsync(ex);
            }
        }

        public async void ExecuteDeleteCommand()
        {
            try
            {
                var res = await DialogService.DisplayAlertAsync("Warning"
                                                 , "Are you sure you want to delete this insurance ID card from your device?"
                                                 , "OK"
                                                 , "Cancel");

                // Only the OK button returns true; Cancel leaves both the card and the page
                // untouched, and IsBusy is not raised while the question is open.
                if (res)
                {
                    IsBusy = true;

                    // The card is removed before going back, so the list page, which rebuilds its
                    // names in OnAppearing, can reflect the removal.
                    _insuranceCardService.RemoveInsuranceCard(_currentCardFileName);

                    await NavigationService.GoBackAsync();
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

        #endregion

        #region Fields

        private bool _isCurrentlyShowingFront;

        #endregion
    }
}
