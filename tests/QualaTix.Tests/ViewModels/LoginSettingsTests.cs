using QualaTix.Common;
using QualaTix.ViewModels;
using QualaTix.ViewModels.Properties;
using Xunit;

namespace QualaTix.Tests.ViewModels
{
    /// <summary>
    /// In the "Api" collection, so it never runs alongside those tests.
    /// </summary>
    [Collection("Api")]
    public class LoginSettingsTests
    {
        /// <summary>The saved sign-in (written encrypted by LoginWindowVM) is read back after the settings are reloaded.</summary>
        [Fact]
        public void SavedLogin_RoundTripsEncrypted()
        {
            var settings = Settings.Default;
            try
            {
                settings.IsSaveLoginData = true;
                settings.LoginId = "shop01".ToEncrypt();
                settings.LoginPassword = "pass1234".ToEncrypt();
                // Save and then Reload, so the asserts read the stored values rather than the ones
                // in memory.
                settings.Save();
                settings.Reload();

                Assert.True(settings.IsSaveLoginData);
                // The stored id must differ from the plain text.
                Assert.NotEqual("shop01", settings.LoginId);
                Assert.Equal("shop01", settings.LoginId.ToDecrypt());
                Assert.Equal("pass1234", settings.LoginPassword.ToDecrypt());
            }
            finally
            {
                // Reset puts back the default values, not the ones held before the test.
                settings.Reset();
            }
        }

        /// <summary>The first-login window's change button pressed before a new password is typed.</summary>
        [Fact]
        public void FirstLoginChange_WithNothingTypedAsksForMatchingPasswords()
        {
            var vm = new FirstLoginWindowVM();
            vm.ButtonCommand.Execute("Change");

            Assert.Equal("비밀번호 확인이 일치하지 않습니다.", vm.Message);
        }
    }
}
