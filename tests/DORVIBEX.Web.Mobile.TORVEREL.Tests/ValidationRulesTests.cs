/*
 * Sets fields one at a time on the contact, address, account verification and member verification
 * forms and reads their validity after each change, so each assertion pins one rule: the field
 * just set is what turns the form valid or invalid. Forms are built directly, with null for
 * dependencies the checks do not reach.
 */
using System.Collections.Generic;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels.Login;
using Xunit;

namespace DORVIBEX.Web.Mobile.TORVEREL.Tests
{
    /// <summary>
    /// The field rules the registration, contact and address forms rest on, through the forms that use them.
    /// </summary>
    public class ValidationRulesTests
    {
        [Fact]
        public void ContactUsIsValidOnlyWhenEveryRequiredFieldAndTheChosenContactPass()
        {
            var contactUs = new ContactUs
            {
                Questions = new List<SurveyQuestion>
                {
                    new SurveyQuestion { Options = new List<Option> { new Option() } },
                    new SurveyQuestion { TextAnswer = true, Options = new List<Option>() },
                },
            };
            contactUs.MemberNumber = "100000001-01";
            contactUs.FirstName = "Ann";
            contactUs.LastName = "Lee";
            contactUs.DoB = "03/07/1980";
            contactUs.PreferredContact = "Email";
            contactUs.Email = "ann@example";
            // All personal fields are set, but the address ann@example is refused.
            Assert.False(contactUs.IsValid);

            contactUs.Email = "ann@example.com";
            // With a good email the form stays invalid until both survey questions are answered: a
            // choice for the one with options, text for the text-answer one.
            Assert.False(contactUs.IsValid);
            contactUs.Questions[0].SelectedOptionId = 1;
            contactUs.Questions[1].TextResponse = "Help";
            // Answers are set on the question objects, and Validate is called before IsValid is
            // read again.
            contactUs.Validate();
            Assert.True(contactUs.IsValid);

            // Choosing Phone makes the phone field required.
            contactUs.PreferredContact = "Phone";
            Assert.False(contactUs.IsValid);
            contactUs.Phone = "702-555-0100";
            Assert.True(contactUs.IsValid);

            // A date that does not exist, and a ten-digit number with no hyphen, each fail on
            // their own.
            contactUs.DoB = "02/30/1980";
            Assert.False(contactUs.IsValid);
            contactUs.DoB = "03/07/1980";
            contactUs.MemberNumber = "1000000010";
            Assert.False(contactUs.IsValid);

            // Filled in before the survey's questions arrive: not valid yet.
            var beforeSurvey = new ContactUs { MemberNumber = "100000001-01", FirstName = "Ann", LastName = "Lee", DoB = "03/07/1980", PreferredContact = "Phone", Phone = "702-555-0100" };
            Assert.False(beforeSurvey.IsValid);
        }

        [Fact]
        public void AddressFormFlagsEachBadFieldAndLetsABlankFaxPass()
        {
            var form = new MemberAddressInfoForm();
            form.Address1.Value = "1 Main St";
            form.City.Value = "Las Vegas";
            // A four-digit zip is flagged, while the untouched fax is not.
            form.Zip.Value = "8910";
            form.Phone.Value = "7025550100";
            form.Email.Value = "ann@example.com";

            Assert.False(form.IsValid());
            Assert.True(form.Zip.IsInvalid);
            Assert.False(form.Fax.IsInvalid);

            form.Zip.Value = "89101";
            // A partial fax is flagged, but clearing it lets the form pass.
            form.Fax.Value = "555-01";
            Assert.False(form.IsValid());
            Assert.True(form.Fax.IsInvalid);

            form.Fax.Value = "";
            Assert.True(form.IsValid());
        }

        [Fact]
        public void AccountVerificationIsPrefilledFromTheTokenAndNeedsTheNames()
        {
            var token = new UserToken { Email = "ann@example.com", PhoneNumber = "17025550100" };
            // The constructor formats what it is given: the token's phone loses its leading 1 and
            // is dashed, the member number loses its hyphen, and the year-first date becomes
            // 03/07/1980.
            var info = new AccountVerificationInfo(token, new StringFormatService(), "100000001-01", "1980-03-07");

            Assert.Equal("10000000101", info.MemberNumber);
            Assert.Equal("03/07/1980", info.DateOfBirth);
            Assert.Equal("702-555-0100", info.Phone);
            info.FirstName = "Ann";
            Assert.False(info.IsValid);
            info.LastName = "Lee";
            info.ZipCode = "89101";
            Assert.True(info.IsValid);
            // A zip with a letter fails.
            info.ZipCode = "8910A";
            Assert.False(info.IsValid);
        }

        [Fact]
        public void MemberVerificationEnablesSearchForAWellFormedIdAndDate()
        {
            var viewModel = new MemberVerificationPageViewModel(null, null, new AppStateService(), null, null, new StringFormatService());

            viewModel.MemberNumber = "100000001-01";
            // 13/01/1980 fails as month 13, while 01/13/1980 enables search and the verify
            // command; with the Medicaid switch on, a trailing hyphen fails and eleven digits
            // pass.
            viewModel.BirthDate = "13/01/1980";
            Assert.False(viewModel.IsSearchButtonEnabled);
            viewModel.BirthDate = "01/13/1980";
            Assert.True(viewModel.IsSearchButtonEnabled);
            Assert.True(viewModel.VerifyMemberNumberCommand.CanExecute());

            viewModel.IsMedicaid = true;
            viewModel.MedicaidId = "1234567890-";
            Assert.False(viewModel.IsSearchButtonEnabled);
            viewModel.MedicaidId = "12345678901";
            Assert.True(viewModel.IsSearchButtonEnabled);
        }
    }
}
