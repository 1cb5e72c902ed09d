/*
 * Edit form for the selected member's mailing and contact address. Construction immediately loads
 * the state list and the current address, then copies the address fields into MemberAddressForm,
 * whose field values the view edits. Saving validates the form, copies its values back onto the
 * same MemberAddressInfo object that was loaded, sends that object to the data service and returns
 * to the previous page. IsEditable is false once the address has already been updated or a change
 * is not allowed.
 */
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels;
using Prism.Commands;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels.PlanActivity
{
    public class MemberAddressPageViewModel : ViewModelBase
    {
        private IFacetsDataService _facetsDataService;

        public MemberAddressPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IAppStateService appStateService, IFacetsDataService facetsDataService)
        : base(navigationService, dialogService, appStateService)
        {
            Title = "Edit Address";

            _facetsDataService = facetsDataService;

            // Must exist before loading, because the mapping step writes into its fields.
            MemberAddressForm = new MemberAddressInfoForm();

            GetMemberAddressInfoCommand = new DelegateCommand(ExecuteGetMemberAddressInfoCommand);
            SaveAddresscommand = new DelegateCommand(ExecuteSaveAddressCommand);

            // Started from the constructor as async void, so the constructor returns before the
            // data arrives; IsBusy stays true during the load.
            ExecuteGetMemberAddressInfoCommand();
        }

        private MemberAddressInfo _memberAddressInfo;
        public MemberAddressInfo MemberAddress
        {
            get => _memberAddressInfo;
            set => SetProperty(ref _memberAddressInfo, value);
        }

        public MemberAddressInfoForm MemberAddressForm { get; set; }

        private List<State> _states;
        public List<State> States
        {
            get => _states;
            set => SetProperty(ref _states, value);
        }

        private bool _isEditable;
        public bool IsEditable
        {
            get => _isEditable;
            set => SetProperty(ref _isEditable, value);
        }

        public DelegateCommand GetMemberAddressInfoCommand { get; }
        public DelegateCommand SaveAddresscommand { get; }

        private async void ExecuteGetMemberAddressInfoCommand()
        {
            try
            {
                IsBusy = true;

                // An exception from the connectivity check or from either fetch goes to the catch,
                // which shows a message. IsBusy is reset in finally in every case.
                await CheckConnectivityAsync();

                // States are loaded before the address because the mapping looks up the member's
                // state in this list by code.
                States = await _facetsDataService.GetStates();
                MemberAddress = await _facetsDataService.GetMemberAddressAsync();

                // Editing is allowed only when the address has not already been updated and a
                // change is not blocked.
                IsEditable = !MemberAddress.AlreadyUpdated && !MemberAddress.ChangeNotAllowed;

                MapAddressInfoToAddressInfoForm();
            }
            catch (Exception ex)
            {
                await HandleExceptionAsync(ex, showMessage: true);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async void ExecuteSaveAddressCommand()
        {
            try
            {
                IsBusy = true;

                // An invalid form gets an alert; nothing is sent and the page stays open.
                if (MemberAddressForm.IsValid())
                {
                    await CheckConnectivityAsync();

                    // SaveMemberAddressAsync sends MemberAddress, so the form's edits must be
                    // copied onto it first.
                    MapAddressInfoFormToAddressInfo();
                    await _facetsDataService.SaveMemberAddressAsync(MemberAddress);
                    // Navigation back happens only after the save completes without an exception.
                    await NavigationService.GoBackAsync();
                }
                else
                {
                    await DialogService.DisplayAlertAsync("Invalid Data", "Make sure the info you entered is valid.", "OK");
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

        private void MapAddressInfoToAddressInfoForm()
        {
            MemberAddressForm.Address1.Value = MemberAddress.AddressLine1;
            MemberAddressForm.Address2.Value = MemberAddress.AddressLine2;
            MemberAddressForm.City.Value = MemberAddress.City;
            MemberAddressForm.Email.Value = MemberAddress.Email;
            MemberAddressForm.Phone.Value = MemberAddress.Phone;
            MemberAddressForm.Fax.Value = MemberAddress.Fax;
            MemberAddressForm.Zip.Value = MemberAddress.Zip;
            // The state is matched by StateCode. If no state has that code, the selection is null.
            MemberAddressForm.SelectedState.Value = States.FirstOrDefault(f => f.StateCode == MemberAddress.State);
        }

        private void MapAddressInfoFormToAddressInfo()
        {
            MemberAddress.AddressLine1 = MemberAddressForm.Address1.Value;
            MemberAddress.AddressLine2 = MemberAddressForm.Address2.Value;
            MemberAddress.City = MemberAddressForm.City.Value;
            MemberAddress.Email = MemberAddressForm.Email.Value;
            MemberAddress.Phone = MemberAddressForm.Phone.Value;
            MemberAddress.Fax = MemberAddressForm.Fax.Value;
            MemberAddress.Zip = MemberAddressForm.Zip.Value;
            // Only the selected state's code is stored, mirroring the lookup by code when loading.
            MemberAddress.State = MemberAddressForm.SelectedState.Value.StateCode;
        }
    }
}
