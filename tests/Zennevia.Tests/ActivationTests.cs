using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using Welvavia;
using Xunit;
using Zennevia.Activation;
using Zennevia.Net;

namespace Zennevia.Tests
{
    // Activation 001 (Zennevia.Activation), from the unactivated state: gaps/07-rendalin-start.md §7.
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
        [InlineData("ff", Hexadecimal, Decimal, "255")]
        [InlineData("00ff", Hexadecimal, Decimal, "255")]
        [InlineData("0", Decimal, Decimal, "0")]
        [InlineData("255", Decimal, Hexadecimal, "ff")]
        public void BigNumWritesTheDigitsInAnotherBase(string digits, string from, string to, string expected)
        {
            Assert.Equal(expected, new BigNum(digits, from).extractStringWithBaseChars(to));
        }

        [Fact]
        public void BigNumRoundTripsFortyDigitsBetweenBases36And10()
        {
            const string base36 = "0123456789abcdefghijklmnopqrstuvwxyz";
            string digits = "9876543210987654321098765432109876543210";

            string inBase36 = new BigNum(digits, Decimal).extractStringWithBaseChars(base36);

            Assert.Equal(digits, new BigNum(inBase36, base36).extractStringWithBaseChars(Decimal));
        }

        [Theory]
        [InlineData("InvalidRegistration", false, ActivationEnum.InvalidRegistration)]
        [InlineData("needoldserial\r\n", false, ActivationEnum.NeedOldSerial)]
        [InlineData("1", false, ActivationEnum.Failed)]
        [InlineData("<html>error</html>", false, ActivationEnum.Failed)]
        [InlineData(null, true, ActivationEnum.Error)]
        public void ReplyMapsToItsStatus(string response, bool failed, ActivationEnum expected)
        {
            Assert.Equal(expected, ActivationReply.ParseReply(response, failed ? new WebException() : null));
        }

        // The request Licence.ProcessActivationCode sends, to the address of its ActivationUrl setting.
        [Fact]
        public void TypedCodeIsRefusedOnline()
        {
            using (LicenceServerStandIn server = new LicenceServerStandIn())
            {
                Zennevia.Activation.Properties.Settings.Default["ActivationUrl"] = server.BaseAddress;
                HttpWebRequestHelper helper = new HttpWebRequestHelper(
                    new Uri(new Uri(Zennevia.Activation.Properties.Settings.Default.ActivationUrl), "aqd/aqdaccount/activation"),
                    "POST",
                    new KeyValuePair<string, string>("code", "AB-1234"),
                    new KeyValuePair<string, string>("email", "ab@cd.ef"));
                HttpResponseCompleteEventArgs reply = null;
                ManualResetEvent done = new ManualResetEvent(false);
                helper.ResponseComplete += e => { reply = e; done.Set(); };

                helper.ExecuteAsynch();

                Assert.True(done.WaitOne(10000));
                Assert.Equal(ActivationEnum.InvalidRegistration, ActivationReply.ParseReply(reply.Response, reply.Error));
                Assert.Equal("AB-1234", server.LastForm["code"]);
            }
        }
    }
}
