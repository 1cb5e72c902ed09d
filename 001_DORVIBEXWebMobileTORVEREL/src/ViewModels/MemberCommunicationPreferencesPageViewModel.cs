/*
 * Loads the member's communication preferences into a bindable list, lets the page change each
 * one's chosen option, and posts the whole list back. Loading starts from the constructor through
 * an async void method, so the constructor returns before data arrives and IsBusy covers the wait.
 * Each preference carries both an option id and an option object. Loading derives the object from
 * the id for the picker, and saving copies the object's id back before posting.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels
{
    using Models;
    using Prism.Commands;
    using Prism.Navigation;
    using Prism.Services;
    using Services;

    public class MemberCommunicationPreferencesPageViewModel : ViewModelBase
    {
        private ObservableCollection<UserPreference> _preferences;
        private IFacetsDataService _facetsDataService;
        private IAppStateService _appStateService;
        public MemberCommunicationPreferencesPageViewModel(
            INavigationService navigationService,
            IPageDialogService dialogService,
            IAppStateService appStateService,
            IFacetsDataService facetsDataService) : base(navigationService, dialogService, appStateService)
        {
            Title = "Communication Preferences";
            _facetsDataService = facetsDataService;
            _appStateService = appStateService;
            // Created empty here so the page can bind to it before the load appends the fetched
            // items.
            Preferences = new ObservableCollection<UserPreference>();
            GetUserPreferencesCommand = new DelegateCommand(ExecuteGetUserPreferencesCommand);
            SaveUserPreferencesCommand = new DelegateCommand(ExecuteSaveUserPreferencesCommand);

            ExecuteGetUserPreferencesCommand();
        }

        public ObservableCollection<UserPreference> Preferences
        {
            get => _preferences;
            set => SetProperty(ref _preferences, value);
        }

        public DelegateCommand GetUserPreferencesCommand { get; }
        public DelegateCommand SaveUserPreferencesCommand { get; }

        private async void ExecuteGetUserPreferencesCommand()
        {
            try
            {
                IsBusy = true;

                var preferences = await _facetsDataService.GetUserCommunicationPreferencesAsync();

                // With no preferences the user is told and sent back, and the loop below then has
                // nothing to add.
                if (preferences.Count == 0 )
                {
                    await DialogService.DisplayAlertAsync("No Communication Preferences", "No preferences found to modify.", "OK");
                    await NavigationService.GoBackAsync();
                }

                foreach (var preference in preferences)
                {
                    // Matches by Id. If no option has the stored id, SelectedOption stays null and
                    // the picker shows no choice.
                    preference.SelectedOption = preference.Options.Where(x => x.Id == preference.SelectedOptionId).FirstOrDefault();
                    Preferences.Add(preference);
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
        
        private async void ExecuteSaveUserPreferencesCommand()
        {
            try
            {
                IsBusy = true;

                // Preferences with no selected option keep the id they were loaded with, so they
                // are posted unchanged.
                foreach (var preference in Preferences.Where(x => x.SelectedOption != null))
                {
                    preference.SelectedOptionId = preference.SelectedOption.Id;
                }

                // Every preference goes in the post, changed or not, stamped with the device's
                // local time and the selected member's number.
                var preferenceUpdate = new UserPreferencesPost()
                {
                    MemberNumber = _appStateService.SelectedMember.MemberNumber,
                    EffectiveDate = DateTime.Now,
                    Preferences = Preferences.ToList()
                };

                await _facetsDataService.SaveUserCommunicationPreferencesAsync(preferenceUpdate);
                await NavigationService.GoBackAsync();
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
