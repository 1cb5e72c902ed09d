/*
 * Checks StringFormatService's phone, date and member-number formatting, each input passed
 * straight to one method and compared with the expected text.
 */
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using Xunit;

namespace DORVIBEX.Web.Mobile.TORVEREL.Tests
{
    public class StringFormatServiceTests
    {
        private readonly StringFormatService _service = new StringFormatService();

        /// <summary>
        /// A leading 1 is dropped before dashing, so 12345 becomes 2345, and an eleventh digit not
        /// led by 1 is kept after a space.
        /// </summary>
        [Theory]
        [InlineData("1-702-555-0100", "702-555-0100")]
        [InlineData("555 0100", "555-0100")]
        [InlineData("70255501001", "702-555-0100 1")]
        [InlineData("12345", "2345")]
        public void PhoneNumbersAreDashedByTheirDigitCount(string value, string expected)
        {
            Assert.Equal(expected, _service.ToPhoneNumber(value));
        }

        [Theory]
        [InlineData("1980-03-07", "03/07/1980")]
        [InlineData("03-07-1980", "03/07/1980")]
        [InlineData("7 March 1980", "7 March 1980")]
        [InlineData(null, "")]
        public void DatesInTheKnownLayoutsBecomeMonthDayYear(string value, string expected)
        {
            Assert.Equal(expected, _service.ToDate(value));
        }

        [Fact]
        public void MemberNumbersLoseTheirHyphen()
        {
            Assert.Equal("10000000101", _service.ToMemberNumber("100000001-01"));
            Assert.Equal(string.Empty, _service.ToMemberNumber(null));
        }
    }
}
