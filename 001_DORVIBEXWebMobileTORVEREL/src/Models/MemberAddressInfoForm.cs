/*
 * Address edit form built from FormProperty fields, so each input carries its own invalid flag for
 * the view. The constructor creates every field, and IsValid depends on that because it reads each
 * field's Value without null checks. IsValid marks each checked field and then returns whether all
 * of them passed.
 */
using Prism.Mvvm;
using DORVIBEX.Web.Mobile.TORVEREL.Services;

namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class MemberAddressInfoForm : BindableBase
    {
        private FormProperty<State> _selectedState;

        public MemberAddressInfoForm()
        {
            Address1 = new FormProperty<string>();
            Address2 = new FormProperty<string>();
            City =  new FormProperty<string>();
            SelectedState = new FormProperty<State>();
            Zip = new FormProperty<string>();
            Phone = new FormProperty<string>();
            Fax = new FormProperty<string>();
            Email = new FormProperty<string>();
        }

        public FormProperty<string> Address1 { get; set; }
        public FormProperty<string> Address2 { get; set; }
        public FormProperty<string> City { get; set; }
        /// <summary>
        /// Only SelectedState raises a change when the whole field object is replaced; replacing
        /// any other field does not notify the view.
        /// </summary>
        public FormProperty<State> SelectedState { get => _selectedState;
            set => SetProperty(ref _selectedState, value); 
        }
        public FormProperty<string> Zip { get; set; }
        public FormProperty<string> Phone { get; set; }
        public FormProperty<string> Fax { get; set; }
        public FormProperty<string> Email { get; set; }

        /// <summary>
        /// Sets every flag before combining them, so all bad fields are marked in one pass instead
        /// of stopping at the first. Address2 and SelectedState are not checked, and Fax may be
        /// blank, but any non-blank fax must pass the phone check.
        /// </summary>
        public bool IsValid()
        {
            Address1.IsInvalid = !ValidationService.IsNotEmpty(Address1.Value);
            City.IsInvalid = !ValidationService.IsNotEmpty(City.Value);
            Zip.IsInvalid = !ValidationService.IsValidZipCode(Zip.Value);
            Phone.IsInvalid = !ValidationService.IsValidPhone(Phone.Value);
            Fax.IsInvalid = !string.IsNullOrWhiteSpace(Fax.Value) && !ValidationService.IsValidPhone(Fax.Value);
            Email.IsInvalid = !ValidationService.IsValidEmail(Email.Value);
            return !Address1.IsInvalid
                && !City.IsInvalid
                && !Zip.IsInvalid
                && !Phone.IsInvalid
                && !Fax.IsInvalid
                && !Email.IsInvalid;
        }
    }
}
