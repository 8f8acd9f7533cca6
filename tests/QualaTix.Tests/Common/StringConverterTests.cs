using System;
using System.Security.Cryptography;
using QualaTix.Common;
using Xunit;

namespace QualaTix.Tests.Common
{
    public class StringConverterTests
    {
        [Fact]
        public void EncryptedSettingRoundTrips()
        {
            // Braces and Hangul check that formatting and non-ASCII text survive the round trip.
            var saved = "pass{word} 한글".ToEncrypt();

            Assert.NotEqual("pass{word} 한글", saved);
            Assert.Equal("pass{word} 한글", StringConverter.ToDecrypt(saved));
        }

        [Fact]
        public void EmptyStaysEmpty()
        {
            // Empty text passes through both ways unchanged.
            Assert.Equal(string.Empty, string.Empty.ToEncrypt());
            Assert.Equal(string.Empty, StringConverter.ToDecrypt(string.Empty));
        }

        [Fact]
        public void DecryptRefusesWhatEncryptDidNotWrite()
        {
            var saved = Convert.FromBase64String("secret".ToEncrypt());
            // Flipping one bit of the stored bytes must make decryption fail, not return altered
            // text.
            saved[20] ^= 1;

            // Text that isn't Base64 fails with FormatException before any decryption.
            Assert.Throws<FormatException>(() => "plain-id".ToDecrypt());
            Assert.Throws<CryptographicException>(() => Convert.ToBase64String(saved).ToDecrypt());
        }

        /// <summary>
        /// Numbers whose form no rule covers, such as 7 digits, come back unchanged; null gives an
        /// empty string.
        /// </summary>
        [Theory]
        [InlineData("15881234", "1588-1234")]
        [InlineData("021234567", "02-123-4567")]
        [InlineData("031123456", "03-1123-456")]
        [InlineData("0212345678", "02-1234-5678")]
        [InlineData("0311234567", "031-123-4567")]
        [InlineData("01012345678", "010-1234-5678")]
        [InlineData("050412345678", "0504-1234-5678")]
        [InlineData("1234567", "1234567")]
        [InlineData(null, "")]
        public void TelStringDashRules(string tel, string expected)
        {
            Assert.Equal(expected, tel.ToTelString());
        }
    }
}
