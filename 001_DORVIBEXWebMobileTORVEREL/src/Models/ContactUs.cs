/*
 * Contact-us form model that tracks its own validity. Each contact field setter goes through
 * Prism's SetProperty with Validate as the callback, so each real change re-runs the full check
 * and updates the bindable IsValid. When serialized with Newtonsoft it sends DateOfBirth parsed
 * from DoB and leaves out DoB and IsValid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Newtonsoft.Json;
using Prism.Mvvm;
using DORVIBEX.Web.Mobile.TORVEREL.Converters;
using DORVIBEX.Web.Mobile.TORVEREL.Services;

namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class ContactUs : BindableBase, INotifyPropertyChanged
    {
        string _memberNumber, _firstName, _lastName, _dateOfBirth, _preferredContact, _email, _phone;
        List<SurveyQuestion> questions;
        bool _isValid = false;

        /// <summary>
        /// New forms start active with a fixed application name; neither value takes part in
        /// validation.
        /// </summary>
        public ContactUs()
        {
            Active = true;
            Application = "PELTENIX Mobile";
        }

        public int? SurveyId { get; set; }
        public string UserName { get; set; }
        public bool Active { get; set; }
        public string Application { get; set; }
        #region Contact Us properties
        [JsonConverter(typeof(JsonMemberNumberConverter))]
        public string MemberNumber { get { return _memberNumber; } set { SetProperty(ref _memberNumber, value, () => Validate()); } }
        public string FirstName { get { return _firstName; } set { SetProperty(ref _firstName, value, () => Validate()); } }
        public string LastName { get { return _lastName; } set { SetProperty(ref _lastName, value, () => Validate()); } }
        /// <summary>
        /// Parses DoB on every read, so DoB must hold a parseable date first; a null or malformed
        /// DoB throws, also during serialization.
        /// </summary>
        public DateTime DateOfBirth { get { return DateTime.Parse(DoB); } }
        [JsonIgnore]
        public string DoB { get { return _dateOfBirth; } set { SetProperty(ref _dateOfBirth, value, () => Validate()); } }
        public string PreferredContact { get { return _preferredContact; } set { SetProperty(ref _preferredContact, value, () => Validate()); } }
        public string Email { get { return _email; } set { SetProperty(ref _email, value, () => Validate()); } }
        public string Phone { get { return _phone; } set { SetProperty(ref _phone, value, () => Validate()); } }
        #endregion

        /// <summary>
        /// Plain property with no validation hook; while it is null the form is not valid.
        /// </summary>
        public List<SurveyQuestion> Questions { get; set; }
        /// <summary>
        /// Only Validate sets this, and it starts false, so a new form stays invalid until Validate
        /// runs with every field filled.
        /// </summary>
        [JsonIgnore]
        public bool IsValid
        {
            get { return _isValid; }
            private set { SetProperty(ref _isValid, value); }
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure sets IsValid false and returns; only
        /// reaching the end sets it true. Questions and the answers inside it have no setter hook,
        /// so after changing them the caller must call Validate again.
        /// </summary>
        public void Validate()
        {
            if (!ValidationService.IsNotEmpty(MemberNumber) || !ValidationService.IsValidMemberNumber(MemberNumber))
            {
                IsValid = false;
                return;
            }
            if (!ValidationService.IsNotEmpty(FirstName))
            {
                IsValid = false;
                return;
            }
            if (!ValidationService.IsNotEmpty(LastName))
            {
                IsValid = false;
                return;
            }
            if (!ValidationService.IsNotEmpty(DoB) || !ValidationService.IsDate(DoB))
            {
                IsValid = false;
                return;
            }
            if (!ValidationService.IsNotEmpty(PreferredContact))
            {
                IsValid = false;
                return;
            }
            // Only the channel named in PreferredContact is checked. With "Email" an empty Phone
            // is fine, and any other value skips both channel checks.
            if (PreferredContact == "Email")
            {
                if (!ValidationService.IsNotEmpty(Email)) { IsValid = false; return; }
                if (!ValidationService.IsValidEmail(Email)) { IsValid = false; return; }
            }
            if (PreferredContact == "Phone")
            {
                if (!ValidationService.IsNotEmpty(Phone)) { IsValid = false; return; }
                if (!ValidationService.IsValidPhone(Phone)) { IsValid = false; return; }
            }
            if (Questions == null) { IsValid = false; return; }
            // An empty list passes this loop, so a form with zero questions can be valid.
            foreach (var question in Questions)
            {
                // A choice question needs a selected option; a non-text question without options
                // needs nothing.
                if (!question.TextAnswer && question.Options.Any())
                {
                    if (!question.SelectedOptionId.HasValue)
                    {
                        IsValid = false;
                        return;
                    }
                }
                if (question.TextAnswer && !ValidationService.IsNotEmpty(question.TextResponse))
                {
                    IsValid = false;
                    return;
                }
            }
            IsValid = true;
        }
    }
}
