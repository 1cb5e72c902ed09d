using Newtonsoft.Json;
using Prism.Mvvm;
using DORVIBEX.Web.Mobile.TORVEREL.Services;

namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    /// <summary>
    /// Registration form sent to create the member account; validity is recomputed whenever a
    /// bound field changes. Every field is required.
    /// </summary>
    public class AccountVerificationInfo : BindableBase
    {
        string _memberNumber, _firstName, _lastName, _dateOfBirth, _zipCode, _email, _phone;
        bool _isMedicaid;
        bool _isValid;

        public AccountVerificationInfo()
        {
        }

        /// <summary>
        /// Prefills the member number (without its hyphen) and birth date (MM/dd/yyyy) found by
        /// member verification, and the email and phone of the signed-in identity.
        /// </summary>
        public AccountVerificationInfo(UserToken userToken, IStringFormatService formatService, string memberNumber, string birthDate)
        {
            MemberNumber = formatService.ToMemberNumber(memberNumber);
            DateOfBirth = formatService.ToDate(birthDate);
            Email = userToken?.Email;
            Phone = formatService.ToPhoneNumber(userToken?.PhoneNumber);
        }

        public string MemberNumber { get { return _memberNumber; } set { SetProperty(ref _memberNumber, value, () => Validate()); } }
        public string FirstName { get { return _firstName; } set { SetProperty(ref _firstName, value, () => Validate()); } }
        public string LastName { get { return _lastName; } set { SetProperty(ref _lastName, value, () => Validate()); } }
        /// <summary>
        /// MM/dd/yyyy, as the date mask of the page types it.
        /// </summary>
        public string DateOfBirth { get { return _dateOfBirth; } set { SetProperty(ref _dateOfBirth, value, () => Validate()); } }
        public string ZipCode { get { return _zipCode; } set { SetProperty(ref _zipCode, value, () => Validate()); } }
        public string Email { get { return _email; } set { SetProperty(ref _email, value, () => Validate()); } }
        public string Phone { get { return _phone; } set { SetProperty(ref _phone, value, () => Validate()); } }
        public bool IsMedicaid { get { return _isMedicaid; } set { SetProperty(ref _isMedicaid, value); } }

        [JsonIgnore]
        public bool IsValid
        {
            get { return _isValid; }
            // Only Validate sets this, so bindings can read but not force the result.
            private set { SetProperty(ref _isValid, value); }
        }

        public void Validate()
        {
            IsValid = ValidationService.IsValidMemberNumber(MemberNumber)
                && ValidationService.IsNotEmpty(FirstName)
                && ValidationService.IsNotEmpty(LastName)
                && ValidationService.IsDate(DateOfBirth)
                && ValidationService.IsValidZipCode(ZipCode)
                && ValidationService.IsValidEmail(Email)
                && ValidationService.IsValidPhone(Phone);
        }
    }
}
