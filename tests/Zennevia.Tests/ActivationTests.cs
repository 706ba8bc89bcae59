using System;
using System.Net;
using Welvavia;
using Xunit;
using Zennevia.Activation;

namespace Zennevia.Tests
{
    // Activation (Zennevia.Activation), from the unactivated state: user seed, expiry, typed codes, base
    // conversion and the server's replies.
    // Every code here is typed by hand and refused; none is made valid.
    public class ActivationTests
    {
        // A decoder configuration made for the tests, not the product's.
        private const string Config = "SEEDCOMB:ee%SEEDLENGTH:8%MAILMIN:3%REGCODERULE:^##%REGCODECHARSPACE:0123456789%REGCODEBASE:10";
        private const string Decimal = "0123456789";
        private const string Hexadecimal = "0123456789abcdef";

        [Theory]
        [InlineData("ab@cd.ef", "ABCDEFAB")]
        [InlineData("ab", null)]
        public void UserSeedRepeatsTheCleanedEmailUpToTheSeedLength(string email, string seed)
        {
            Assert.Equal(seed, new GenericACG(Config).GetUserSeedForName(null, email, null));
        }

        // Dates are day of year (3 digits) and last digit of the year, compared with tomorrow.
        [Theory]
        [InlineData(0, 0)]
        [InlineData(5, 2)]
        [InlineData(-10, 3)]
        [InlineData(null, 1)]
        public void ExpiryDecodesAgainstTomorrow(int? daysFromTomorrow, int expected)
        {
            string date = "12345";
            if (daysFromTomorrow.HasValue)
            {
                DateTime day = DateTime.Today.AddDays(1 + daysFromTomorrow.Value);
                date = day.DayOfYear.ToString("D3") + day.Year % 10;
            }

            Assert.Equal(expected, new GenericACG(Config).DecodeDate(date));
        }

        // "5" is shorter than the rule; in "912" the check digit of "12" (5) is wrong.
        [Theory]
        [InlineData("5")]
        [InlineData("912")]
        public void TypedCodeIsRefusedOffline(string code)
        {
            Assert.Null(new GenericACG(Config).InfoFromRegCode(code));
        }

        [Theory]
        [InlineData("00ff", Hexadecimal, Decimal, "255")]
        [InlineData("0", Decimal, Decimal, "0")]
        public void BigNumWritesTheDigitsInAnotherBase(string digits, string from, string to, string expected)
        {
            Assert.Equal(expected, new BigNum(digits, from).extractStringWithBaseChars(to));
        }

        [Theory]
        [InlineData("needoldserial\r\n", false, ActivationEnum.NeedOldSerial)]
        [InlineData("1", false, ActivationEnum.Failed)]
        [InlineData(null, true, ActivationEnum.Error)]
        public void ReplyMapsToItsStatus(string response, bool failed, ActivationEnum expected)
        {
            Assert.Equal(expected, ActivationReply.ParseReply(response, failed ? new WebException() : null));
        }
    }
}
